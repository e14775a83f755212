/*
 * Tests ICModule's jobs against the live database named by App.config's "ic" connection string,
 * using Npgsql directly to seed rows. The static constructor applies App.config through
 * Program.Configure before any test runs. Each test deletes every row of the tables it reads,
 * inserts its own rows through Exec, Insert or Tran, then calls a job and compares the result.
 * Table names carry the 2026 suffix written into the tests.
 */
using System;
using System.Data;
using System.Linq;
using Npgsql;
using Xunit;

namespace LORREZO
{
    public class ICModuleTests
    {
        /// <summary>
        /// A static constructor runs once, before the class is first used, so the settings are
        /// loaded once for all tests.
        /// </summary>
        static ICModuleTests()
        {
            Program.Configure();
        }

        private static void Exec(string sql, params object[] values)
        {
            using (var conn = new NpgsqlConnection(DBFunctions.dsnCompStr))
            using (var cmd = new NpgsqlCommand(sql, conn))
            {
                for (var i = 0; i < values.Length; i++)
                    cmd.Parameters.AddWithValue("p" + i, values[i] ?? DBNull.Value);
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        private static void Insert(string table, params object[] values)
        {
            // There is no column list, so values fill the table's columns in order. For example,
            // two values give "insert into t values (@p0, @p1)".
            Exec("insert into " + table + " values (" + string.Join(", ", values.Select((v, i) => "@p" + i)) + ")", values);
        }

        private static void Tran(string vochtype, int brancode, string itemcode, decimal qty, decimal amnt,
            int? stcktran = 1, int? iscancel = null)
        {
            // The second column is always NULL. stcktran defaults to 1 and iscancel to NULL.
            Insert("ictran2026", vochtype, null, brancode, itemcode, qty, amnt, stcktran, iscancel);
        }

        [Fact]
        public void CalcCostRateAveragesTheItemsStockRows()
        {
            Exec("delete from ictran2026");
            Tran("PUR", 1, "A100", 10, 100);
            Tran("OP", 3, "A100", 10, 300, 1, 0);
            // Expects branches 1 and 3 to be costed together: (100 + 300) / (10 + 10) = 20. The OP
            // row with iscancel 0 counts the same as one with NULL.
            Assert.Equal(20m, ICModule.CalcCostRate(1, "A100"));
        }

        [Fact]
        public void CalcCostRateKeepsToTheBranchesPool()
        {
            Exec("delete from ictran2026");
            Tran("PUR", 1, "A100", 1, 10);
            Tran("IMP", 2, "A100", 1, 100);
            Tran("PRT", 4, "A100", 1, 300);
            // Branch 3 sees only branch 1's row, so 10 / 1 = 10.
            Assert.Equal(10m, ICModule.CalcCostRate(3, "A100"));
            // Branches 2 and 7 both see the rows of branches 2 and 4: (100 + 300) / 2 = 200.
            Assert.Equal(200m, ICModule.CalcCostRate(2, "A100"));
            Assert.Equal(200m, ICModule.CalcCostRate(7, "A100"));
        }

        [Fact]
        public void CalcCostRateLeavesOutOtherRows()
        {
            Exec("delete from ictran2026");
            Tran("PUR", 1, "A100", 1, 10);
            Tran("PUR", 1, "A100", 1, 1000, 1, 1);
            Tran("PUR", 1, "A100", 1, 1000, 0);
            Tran("PUR", 1, "A100", 1, 1000, null);
            Tran("SAL", 1, "A100", 1, 1000);
            // Only the first row counts. Rows with iscancel 1, stcktran 0 or NULL, or type SAL are
            // left out.
            Assert.Equal(10m, ICModule.CalcCostRate(1, "A100"));
        }

        [Fact]
        public void CalcCostRateFindsQuotedCodesAndGivesZeroWithoutRows()
        {
            Exec("delete from ictran2026");
            Tran("PUR", 1, "O'NEIL", 2, 10);
            // The quote in the code must not break the lookup, and the surrounding spaces are
            // ignored: 10 / 2 = 5.
            Assert.Equal(5m, ICModule.CalcCostRate(1, " O'NEIL "));
            // An item with no rows gives 0 rather than an error.
            Assert.Equal(0m, ICModule.CalcCostRate(1, "NONE"));
        }

        [Fact]
        public void GetCostRateReadsThePoolsPrsRate()
        {
            Exec("delete from icitemrate2026");
            Insert("icitemrate2026", "A100", 3, "PRS", 12.5m);
            Insert("icitemrate2026", "A100", 4, "PRS", 7m);
            Insert("icitemrate2026", "B200", 1, "USD", 99m);
            // Branch 1 reads branch 3's PRS rate and branch 2 reads branch 4's. B200 has only a
            // USD row, so it gets 0.
            Assert.Equal(12.5m, ICModule.GetCostRate(1, "A100", "PUR", "26030001"));
            Assert.Equal(7m, ICModule.GetCostRate(2, "A100", "PUR", "26030001"));
            Assert.Equal(0m, ICModule.GetCostRate(1, "B200", "PUR", "26030001"));
            Assert.Equal(0m, ICModule.GetCostRate(1, "NONE", "PUR", "26030001"));
        }

        [Fact]
        public void ChckICVnoStartsTheMonthAtOne()
        {
            Exec("delete from glmast2026");
            // With no vouchers, the number is yymm followed by 0001: "2603" + "0001".
            Assert.Equal("26030001", ICModule.ChckICVno(new DateTime(2026, 3, 15), "JV", 1));
        }

        [Fact]
        public void ChckICVnoFollowsTheMonthsHighest()
        {
            Exec("delete from glmast2026");
            Insert("glmast2026", "JV", "26030017", 1);
            Insert("glmast2026", "JV", "26030009", 1);
            Insert("glmast2026", "PV", "26030200", 1);
            Insert("glmast2026", "JV", "26030300", 2);
            Insert("glmast2026", "JV", "26040400", 1);
            // Only JV rows of branch 1 from March 2026 count. The highest of these is 26030017, so
            // the next is 26030018.
            Assert.Equal("26030018", ICModule.ChckICVno(new DateTime(2026, 3, 15), "JV", 1));
        }

        [Theory]
        [InlineData("GetCtrlItems", "icitemctrl2026", "ctrldesc", false)]
        [InlineData("GetItemCtrls", "icitemctrl2026", "ctrldesc", false)]
        [InlineData("GetItemType", "icitemtype", "itemtype", false)]
        [InlineData("GetItemType", "icitemtype", "itemtype", true)]
        [InlineData("GetFeedBack", "opfeedbacktypes", "fbackdesc", false)]
        [InlineData("GetItemCode", "icitems2026", "itemcode", false)]
        [InlineData("GetProjects", "crmprojects", "projdesc", false)]
        [InlineData("GetBrands", "icitembrands", "branddesc", false)]
        [InlineData("GetCategories", "icitemcate", "catedesc", false)]
        [InlineData("GetItemGroup", "icitemgroup", "itemgroup", false)]
        [InlineData("GetItemGroup", "icitemgroup", "itemgroup", true)]
        public void PickListsReturnTheirRowsInOrder(string job, string table, string column, bool withCode)
        {
            Exec("delete from " + table);
            Exec("insert into " + table + " (" + column + ") values (@p0), (@p1)", "B", "A");
            // When withCode is true, the one-argument overload is called with "B", and both rows
            // are still expected back.
            var dt = (DataTable)typeof(ICModule).GetMethod(job, withCode ? new[] { typeof(object) } : Type.EmptyTypes)
                .Invoke(null, withCode ? new object[] { "B" } : null);
            // The rows were inserted as B then A, so this checks they come back sorted.
            Assert.Equal(new object[] { "A", "B" }, dt.Rows.Cast<DataRow>().Select(r => r[column]));
        }

        [Fact]
        public void GetSalePersonsListsTheBranchesSalesPersons()
        {
            Exec("delete from glaccts2026");
            Insert("glaccts2026", "S1", "Zed", "SALES PERSONS", 2, 1);
            Insert("glaccts2026", "S2", "Amy", "SALES PERSONS", 2, 1);
            Insert("glaccts2026", "S3", "Bob", "SALES PERSONS", 2, 2);
            Insert("glaccts2026", "S4", "Cal", "SALES PERSONS", 1, 1);
            Insert("glaccts2026", "S5", "Dan", "CUSTOMERS", 2, 1);
            DataTable dt = ICModule.GetSalePersons();
            // Only SALES PERSONS rows whose fourth value is 2 and fifth is 1 are expected, ordered
            // by name (Amy before Zed).
            Assert.Equal(new object[] { "S2", "S1" }, dt.Rows.Cast<DataRow>().Select(r => r["acctcode"]));
        }
    }
}
