-- PostgreSQL stands in for the SQL Server that the module's queries were written for:
-- isnull and dbo.calcdiv supply what their dialect needs.
create function isnull(a anycompatible, b anycompatible) returns anycompatible
    language sql immutable as 'select coalesce(a, b)';
create schema dbo;
create function dbo.calcdiv(amount numeric, quantity numeric) returns numeric
    language sql immutable as 'select case when quantity = 0 then 0 else amount / quantity end';

-- Tables of the financial year 2026.
create table ictran2026 (vochtype text, vochno text, brancode numeric, itemcode text,
    costqty numeric, costamnt numeric, stcktran numeric, iscancel numeric);
create table icitemrate2026 (itemcode text, brancode numeric, currency text, costrate numeric);
create table glmast2026 (vochtype text, vochno text, brancode numeric);
create table icitemctrl2026 (ctrlcode text, ctrldesc text);
create table icitems2026 (itemcode text);
create table glaccts2026 (acctcode text, acctdesc text, accttype text, ctrldetl numeric, brancode numeric);

-- Tables shared across years.
create table icitemtype (itemtype text);
create table opfeedbacktypes (fbackdesc text);
create table crmprojects (projdesc text);
create table icitembrands (brandcode text, branddesc text);
create table icitemcate (catecode text, catedesc text);
create table icitemgroup (itemgroup text);
