/*
 * Builds SQL text for inventory lookups and runs it through DBFunctions.getdata on the company
 * connection. Each method returns either a single derived value or a DataTable for the caller to
 * read. The cost-rate and voucher-number methods read only the first result row, and fall back to
 * 0 or a month-start number when nothing usable comes back. Most table names get
 * DLLModule.sYearTag appended as a suffix, while icitemType, icitemgroup, ICItemBrands,
 * ICItemCate, OPFeedbacktypes and CRMProjects are queried without it.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Data;

namespace LORREZO
{
    [StandardModule]
    internal sealed class ICModule
    {
        /// <summary>
        /// Shared scratch text for SQL; every method that uses it assigns it afresh before
        /// appending, so nothing carries over from an earlier call.
        /// </summary>
        private static string mQuery;

        /// <summary>
        /// Calculates the cost rate of an item:
        /// total cost amount divided by total cost quantity
        /// of its stock transactions (OP, IMP, PUR, PRT) in the branch group.
        /// </summary>
        public static decimal CalcCostRate(decimal m_brancode, string m_itemcode)
        {
            DataTable dt;
            decimal m_costrate;
            m_costrate = 0;
            // The server-side Calcdiv function receives the summed cost amount and the summed cost
            // quantity, with nulls counted as 0, so at most one row with a single costrate column
            // comes back.
            mQuery = "select " + DBFunctions.sServerUid + ".Calcdiv(sum(isnull(costamnt,0)),sum(isnull(costqty,0))) as costrate ";
            mQuery = mQuery + "from ictran" + DLLModule.sYearTag + " ";
            mQuery += "where (iscancel is null or iscancel<=0) ";
            // The item code is trimmed and each single quote doubled, so the value stays inside
            // the SQL string literal.
            mQuery = mQuery + "and itemcode='" + Strings.Replace(Strings.Trim(m_itemcode), "'", "''") + "' ";
            // Branches are pooled in pairs: 1 or 3 selects branches 1 and 3, while any other
            // value, including 0 or 5, selects branches 2 and 4.
            if ((Conversion.Val(m_brancode) == 1) | (Conversion.Val(m_brancode) == 3))
                mQuery += "and brancode in(1,3) ";
            else
            {
                mQuery += "and brancode in(2,4) ";
            }
            // Only rows with a stcktran value of 1 or more and one of the four listed voucher
            // types feed the sums.
            mQuery += "and isnull(stcktran,0)>=1 ";
            mQuery += "and vochtype in('OP','IMP','PUR','PRT') ";
            dt = DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr, mQuery);
            // A null costrate leaves the result at 0; otherwise Conversion.Val turns the value
            // into a double, which is then converted to decimal.
            if (dt.Rows.Count >= 1)
                if (Information.IsDBNull(dt.Rows[0]["costrate"]))
                {
                }
                else
                {
                    m_costrate = new decimal(Conversion.Val(dt.Rows[0]["costrate"]));
                }
            return m_costrate;
        }

        public static decimal GetCostRate(decimal m_brancode, string m_itemcode, string m_vochtype,
            string m_vochno)
        {
            DataTable dt;
            decimal m_costrate;
            m_costrate = 0;
            // Reads a stored rate rather than computing one, using the same quote doubling and
            // branch pairing as CalcCostRate, and is limited to rows whose currency is PRS.
            mQuery = "Select * from icitemrate" + DLLModule.sYearTag + " where itemcode='" +
                     Strings.Replace(Strings.Trim(m_itemcode), "'", "''") + "' ";
            if ((Conversion.Val(m_brancode) == 1) | (Conversion.Val(m_brancode) == 3)) mQuery += "and brancode in(1,3) ";
            else
            {
                mQuery += "and brancode in(2,4) ";
            }
            mQuery += "and currency='PRS' ";

            dt = DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr, mQuery);
            // If several rows match, only the first is read; no row or a null costrate yields 0.
            if (dt.Rows.Count >= 1)
                m_costrate =
                    Conversions.ToDecimal(Interaction.IIf(Information.IsDBNull(dt.Rows[0]["costrate"]),
                        0, dt.Rows[0]["costrate"]));
            return m_costrate;
        }
        public static string ChckICVno(object mvochdate, object mvochtype, object mbrancode)
        {
            DataTable dt;
            // Finds the highest vochno in glmast for the voucher type and branch whose first four
            // characters equal the yyMM form of mvochdate.
            var mSQLStmt = "select max(vochno) as MaxVochno ";
            mSQLStmt = mSQLStmt + "from glmast" + DLLModule.sYearTag + " ";
            mSQLStmt = mSQLStmt + "where vochtype='" + Strings.Replace(Conversions.ToString(mvochtype), "'", "''") +
                       "' and brancode=" + Conversion.Val(mbrancode).ToString() + " ";
            mSQLStmt = mSQLStmt + "and left(vochno,4)='" + Strings.Format(mvochdate, "yyMM") +
                       "' ";
            dt = DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr, mSQLStmt);
            if (dt.Rows.Count >= 1)
            {
                if (Information.IsDBNull(dt.Rows[0]["MaxVochno"]))
                    return Strings.Format(mvochdate, "yyMM") + "0001";
                // The maximum is parsed as a number, incremented and padded to eight digits, so
                // 12340017 becomes 12340018.
                return Strings.Format(Conversion.Val(dt.Rows[0]["MaxVochno"]) + 1, "00000000");
            }
            // With no rows at all, numbering starts at 0001 after the month prefix, the same
            // result as a null maximum.
            return Strings.Format(mvochdate, "yyMM") + "0001";
        }


        /// <summary>
        /// Returns every column of icitemctrl, while GetItemCtrls returns only ctrlcode and
        /// ctrldesc from the same table in the same order.
        /// </summary>
        public static DataTable GetCtrlItems()
        {
            return DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr,
                "select * from icitemctrl" + DLLModule.sYearTag + " order by ctrldesc ");
        }

        public static DataTable GetItemType()
        {
            return DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr,
                "select itemType from icitemType order by itemtype");
        }

        public static DataTable GetFeedBack()
        {
            mQuery = "select fbackdesc from OPFeedbacktypes ";
            mQuery += "order by fbackdesc ";
            return DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr, mQuery);
        }

        public static DataTable GetItemCode()
        {
            return DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr,
                "select Itemcode from icitems" + DLLModule.sYearTag + " order by itemcode");
        }

        public static DataTable GetProjects()
        {
            mQuery = "select * from CRMProjects order by projdesc ";
            return DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr, mQuery);
        }


        public static DataTable GetSalePersons()
        {
            mQuery = "select acctdesc,acctcode from glaccts" + DLLModule.sYearTag + " ";
            mQuery += "where accttype='SALES PERSONS' ";
            // Sales persons are glaccts rows of that account type with ctrldetl 2 for the current
            // DLLModule.sBranCode, sorted by description.
            mQuery = mQuery + "and ctrldetl=2 and brancode=" + DLLModule.sBranCode + " ";
            mQuery += "order by acctdesc";
            return DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr, mQuery);
        }


        public static DataTable GetBrands()
        {
            mQuery  = "select brandcode,branddesc from ICItemBrands ";
            mQuery += "order by branddesc ";
            return DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr, mQuery);
        }

        public static DataTable GetCategories()
        {
            mQuery  = "select catecode,catedesc from ICItemCate ";
            mQuery += "order by catedesc ";
            return DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr, mQuery);
        }
        public static DataTable GetItemGroup()
        {
            return DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr,
                "select itemgroup from icitemgroup order by itemgroup");
        }

        public static DataTable GetItemCtrls()
        {
            return DBFunctions.getdata(DBFunctions.dsnCompType, DBFunctions.dsnCompStr,
                "select ctrlcode,ctrldesc from icitemctrl" + DLLModule.sYearTag + " order by ctrldesc");
        }

        /// <summary>
        /// Runs the same query as the parameterless GetItemGroup and returns every item group in
        /// icitemgroup.
        /// </summary>
        public static DataTable GetItemGroup(object code)
        {
            return DBFunctions.getdata(DBFunctions.dsnCompType,
                DBFunctions.dsnCompStr,
                "select itemgroup from icitemgroup order by itemgroup");
        }
        /// <summary>
        /// Runs the same query as the parameterless GetItemType and returns every item type in
        /// icitemType.
        /// </summary>
        public static DataTable GetItemType(object code)
        {
            return DBFunctions.getdata(DBFunctions.dsnCompType,
                DBFunctions.dsnCompStr,
                "select itemType from icitemType order by itemtype");
        }

    }
}
