using System;
using System.Configuration;
using System.Data;
using System.Globalization;

namespace LORREZO
{
    /// <summary>
    /// Does the part of the program that uses ICModule: sets the modules' settings from
    /// App.config, runs the job named on the command line and prints its result.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Sets the modules' settings from App.config.
        /// </summary>
        internal static void Configure()
        {
            ConnectionStringSettings conn = ConfigurationManager.ConnectionStrings["ic"];
            DBFunctions.dsnCompStr = conn.ConnectionString;
            DBFunctions.dsnCompType = conn.ProviderName;
            DBFunctions.sServerUid = ConfigurationManager.AppSettings["sServerUid"];
            DLLModule.sYearTag = ConfigurationManager.AppSettings["sYearTag"];
            DLLModule.sBranCode = ConfigurationManager.AppSettings["sBranCode"];
        }

        private static void Main(string[] args)
        {
            Configure();
            switch (args[0])
            {
                case "CalcCostRate":
                    Console.WriteLine(ICModule.CalcCostRate(decimal.Parse(args[1]), args[2]));
                    break;
                case "GetCostRate":
                    Console.WriteLine(ICModule.GetCostRate(decimal.Parse(args[1]), args[2], args[3], args[4]));
                    break;
                case "ChckICVno":
                    Console.WriteLine(ICModule.ChckICVno(DateTime.ParseExact(args[1], "yyyy-MM-dd", CultureInfo.InvariantCulture), args[2], args[3]));
                    break;
                default:
                    DataTable dt = (DataTable)typeof(ICModule).GetMethod(args[0], Type.EmptyTypes).Invoke(null, null);
                    foreach (DataRow row in dt.Rows)
                        Console.WriteLine(string.Join("\t", row.ItemArray));
                    break;
            }
        }
    }
}
