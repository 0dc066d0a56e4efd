/*
 * Runs a short demonstration: prints today's date line from CData.ShowDateJieQi and the settings
 * SettingManager reads. It then inserts a DS_BILLREFUND entry, reads it back by the ID it
 * returned, prints the table's row count and deletes the entry. The query and the delete both use
 * the ID from the insert, so the insert must run first.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using System.Text;
using Mydb;

namespace Example
{
    class Program
    {
        static void Main()
        {
            // UTF8Encoding(false) writes no byte order mark, and UTF-8 lets the Chinese text of
            // the date line print.
            Console.OutputEncoding = new UTF8Encoding(false);
            Console.WriteLine(CData.ShowDateJieQi());

            SettingManager setting = new SettingManager();
            Console.WriteLine("ServerIP: " + setting.ServerIP);
            Console.WriteLine("ServerName: " + setting.ServerName);
            Console.WriteLine("UserName: " + setting.UserName);

            string id;
            bool refunded = DBHelper.ExecuteNonQueryRefund("insert into DS_BILLREFUND default values", out id);
            Console.WriteLine("Refund entry: " + refunded + ", new ID " + id);

            // If the insert failed, id is the empty string (as DbTests expects), and long.Parse
            // throws here.
            DataTable table = DBHelper.ExecuteSelectCommand("select ID, JLH from DS_BILLREFUND where ID = :ID", new OracleParameter("ID", long.Parse(id)));
            foreach (DataRow row in table.Rows)
                Console.WriteLine("Query: ID " + row["ID"] + ", JLH " + row["JLH"]);

            Console.WriteLine("Scalar, entries in DS_BILLREFUND: " + DBHelper.ExecuteScalar("select count(*) from DS_BILLREFUND"));
            Console.WriteLine("Statement, entry " + id + " deleted: " + DBHelper.ExecuteNonQuery("delete from DS_BILLREFUND where ID = :ID", new OracleParameter("ID", long.Parse(id))));
        }
    }
}
