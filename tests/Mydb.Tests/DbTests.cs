/*
 * xUnit tests for DBHelper that run against a live database. xUnit runs the constructor before
 * each test; it recreates table t_item and its two functions, so every test starts from the same
 * rows whatever earlier tests changed. Each test calls DBHelper's static methods and checks the
 * result, mostly through further ExecuteScalar queries, whose values come back as text. Together
 * the tests fix how each method reports failure: false, an empty string, null, 0, or a thrown
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Linq;
using Mydb;
using Xunit;

namespace Mydb.Tests
{
    /// <summary>
    /// Runs against the stand-in database that stubs/start-db.sh starts. Each test begins with the
    /// tests' own table t_item (apple 3, pear 5) and its functions.
    /// </summary>
    public class DbTests
    {
        public DbTests()
        {
            using (OracleConnection conn = DBHelper.GetConnection())
            {
                conn.Open();
                // The parameter names are quoted so PostgreSQL keeps their mixed case and they
                // match the names the tests pass, such as itemName and minQty. minQty defaults to
                // 0, so t_items_from can be called with no arguments and then returns every row.
                new OracleCommand(
                    "drop table if exists t_item cascade;"
                    + "create table t_item (name varchar(20) primary key, qty int not null);"
                    + "insert into t_item values ('apple', 3), ('pear', 5);"
                    + "create or replace function t_add_item(\"itemName\" varchar, \"itemQty\" int) returns void"
                    + " as 'insert into t_item values ($1, $2)' language sql;"
                    + "create or replace function t_items_from(\"minQty\" int default 0) returns setof t_item"
                    + " as 'select * from t_item where qty >= $1 order by name' language sql;", conn).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Gives the number of rows with this name as text; since name is the primary key, the
        /// result is "0" or "1".
        /// </summary>
        private static string Count(string name)
        {
            return DBHelper.ExecuteScalar("select count(*) from t_item where name = :name", new OracleParameter("name", name));
        }

        [Fact]
        public void GetConnection_reaches_the_database_and_user_in_the_settings()
        {
            using (OracleConnection conn = DBHelper.GetConnection())
            {
                conn.Open();
                OracleCommand cmd = conn.CreateCommand();
                cmd.CommandText = "select current_database() || ' ' || current_user || ' ' || inet_server_port()";
                // The query joins database, user and port into one text value, so a single Assert
                // checks all three against the settings.
                Assert.Equal("mydb mydb 1521", cmd.ExecuteScalar());
            }
        }

        [Fact]
        public void ExecuteNonQuery_commits_a_statement_that_changes_rows()
        {
            Assert.True(DBHelper.ExecuteNonQuery("insert into t_item values ('plum', 7)"));
            Assert.True(DBHelper.ExecuteNonQuery("update t_item set qty = :qty where name = :name",
                new OracleParameter("qty", 9), new OracleParameter("name", "plum")));

            // The qty comes back as the text "9", which shows the update committed with both named
            // parameters bound.
            Assert.Equal("9", DBHelper.ExecuteScalar("select qty from t_item where name = 'plum'"));
        }

        [Fact]
        public void ExecuteNonQuery_gives_false_and_keeps_nothing_when_no_row_changes_or_it_fails()
        {
            // The statement runs, but no row matches; zero changed rows counts as false.
            Assert.False(DBHelper.ExecuteNonQuery("update t_item set qty = 0 where name = 'none'"));
            // The second insert breaks apple's primary key, so the batch fails. Count("fig") below
            // then shows the first insert was not kept either.
            Assert.False(DBHelper.ExecuteNonQuery("insert into t_item values ('fig', 1); insert into t_item values ('apple', 1)"));
            // The same failing batch with a bound parameter checks that the parameterized path
            // also keeps nothing.
            Assert.False(DBHelper.ExecuteNonQuery("insert into t_item values (:name, 1); insert into t_item values ('apple', 1)",
                new OracleParameter("name", "fig")));

            Assert.Equal("0", Count("fig"));
        }

        [Fact]
        public void ExecuteScalar_gives_the_first_value_as_text()
        {
            // Only the first column of the first row is returned, and apple sorts before pear.
            Assert.Equal("apple", DBHelper.ExecuteScalar("select name from t_item order by name"));
            Assert.Equal("5", DBHelper.ExecuteScalar("select qty from t_item where name = :name", new OracleParameter("name", "pear")));
        }

        [Fact]
        public void ExecuteScalar_gives_empty_for_no_row_a_null_or_an_error()
        {
            // No row, an SQL null and a missing table all give "": the error is not thrown to the
            // caller.
            Assert.Equal("", DBHelper.ExecuteScalar("select qty from t_item where name = 'none'"));
            Assert.Equal("", DBHelper.ExecuteScalar("select null"));
            Assert.Equal("", DBHelper.ExecuteScalar("select * from no_such_table"));
            Assert.Equal("", DBHelper.ExecuteScalar("select * from no_such_table where name = :name", new OracleParameter("name", "pear")));
        }

        [Fact]
        public void GetReader_reads_rows_forward_and_gives_null_on_error()
        {
            // The reader is left open for the caller, and the test closes each one before the next
            // GetReader call.
            OracleDataReader reader = DBHelper.GetReader("select name from t_item order by name");
            Assert.True(reader.Read());
            Assert.Equal("apple", reader["name"]);
            Assert.True(reader.Read());
            Assert.Equal("pear", reader["name"]);
            Assert.False(reader.Read());
            reader.Close();

            reader = DBHelper.GetReader("select qty from t_item where name = :name", new OracleParameter("name", "pear"));
            Assert.True(reader.Read());
            // Unlike ExecuteScalar's text, the reader gives the value in its database type, the
            // int 5.
            Assert.Equal(5, reader["qty"]);
            reader.Close();

            // A failing query gives null instead of an exception.
            Assert.Null(DBHelper.GetReader("select * from no_such_table"));
        }

        [Fact]
        public void ExecuteSelectCommand_fills_a_table_and_lets_the_first_form_throw()
        {
            DataTable table = DBHelper.ExecuteSelectCommand("select name, qty from t_item order by name");
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal(5, table.Rows[1]["qty"]);

            table = DBHelper.ExecuteSelectCommand("select name from t_item where qty > :qty", new OracleParameter("qty", 4));
            // Only pear (5) has qty above 4; Assert.Single fails if apple (3) slips through.
            Assert.Equal("pear", Assert.Single(table.Rows.Cast<DataRow>())["name"]);

            // Unlike ExecuteScalar and GetReader, this form passes the database error on to the
            // caller.
            Assert.ThrowsAny<Exception>(() => DBHelper.ExecuteSelectCommand("select * from no_such_table"));
        }

        [Fact]
        public void ExecuteStoredProcedure_is_true_unless_the_call_throws()
        {
            Assert.True(DBHelper.ExecuteStoredProcedure("t_add_item", new OracleParameter("itemName", "kiwi"), new OracleParameter("itemQty", 2)));
            Assert.Equal("1", Count("kiwi"));

            // Adding apple again breaks the primary key inside the function, and the method
            // reports that as false.
            Assert.False(DBHelper.ExecuteStoredProcedure("t_add_item", new OracleParameter("itemName", "apple"), new OracleParameter("itemQty", 1)));
        }

        [Fact]
        public void ExecuteSelectStoredProcedure_and_CreateCommand_give_the_rows_of_a_function()
        {
            // A minQty of 4 keeps only pear; the minQty of 1 below keeps both rows.
            DataTable table = DBHelper.ExecuteSelectStoredProcedure("t_items_from", new OracleParameter("minQty", 4));
            Assert.Equal("pear", Assert.Single(table.Rows.Cast<DataRow>())["name"]);

            // CreateCommand gives a command for the named function, and parameters are added to it
            // afterwards. The same command works with ExecuteSelectStoredProcedure and with
            // ExecuteSelectCommand.
            OracleCommand cmd = DBHelper.CreateCommand("t_items_from");
            cmd.Parameters.AddRange(new[] { new OracleParameter("minQty", 1) });
            Assert.Equal(2, DBHelper.ExecuteSelectStoredProcedure(cmd).Rows.Count);

            cmd = DBHelper.CreateCommand("t_items_from");
            cmd.Parameters.AddRange(new[] { new OracleParameter("minQty", 5) });
            Assert.Equal("pear", Assert.Single(DBHelper.ExecuteSelectCommand(cmd).Rows.Cast<DataRow>())["name"]);
        }

        [Fact]
        public void ExecuteSelectStoredProcedure_gives_null_when_the_call_fails()
        {
            // A function that does not exist gives null from both overloads, whereas
            // ExecuteSelectCommand with a string throws.
            Assert.Null(DBHelper.ExecuteSelectStoredProcedure("no_such_function"));
            Assert.Null(DBHelper.ExecuteSelectStoredProcedure(DBHelper.CreateCommand("no_such_function")));
        }

        [Fact]
        public void GetDataTablesProce_gives_a_table_per_result_set()
        {
            // No parameters are passed, so minQty takes its default 0 and the single result set
            // holds both rows.
            DataSet data = DBHelper.GetDataTablesProce("t_items_from");

            Assert.Equal(2, Assert.Single(data.Tables.Cast<DataTable>()).Rows.Count);
        }

        [Fact]
        public void ExecuteNonQueryNum_commits_all_statements_and_counts_their_rows()
        {
            // The empty and blank entries add no rows and cause no failure. The count 4 is the 1
            // inserted row plus the 3 rows the update changes (apple, pear, lime).
            int count = DBHelper.ExecuteNonQueryNum(new List<string> {
                "insert into t_item values ('lime', 1)", "", "  ", "update t_item set qty = qty + 1" });

            Assert.Equal(4, count);
            // lime's 1 plus the update's 1 gives 2, so the update sees the insert made earlier in
            // the same call.
            Assert.Equal("2", DBHelper.ExecuteScalar("select qty from t_item where name = 'lime'"));
        }

        [Fact]
        public void ExecuteNonQueryNum_gives_0_and_rolls_back_all_when_one_fails()
        {
            int count = DBHelper.ExecuteNonQueryNum(new List<string> {
                "insert into t_item values ('lime', 1)", "insert into t_item values ('apple', 1)" });

            // The second insert breaks apple's primary key, so the result is 0 and the lime insert
            // before it is rolled back.
            Assert.Equal(0, count);
            Assert.Equal("0", Count("lime"));
        }

        [Fact]
        public void ExecuteNonQueryRefund_inserts_an_entry_and_gives_its_id()
        {
            string id;
            // The new row's ID comes back as text through the out parameter.
            Assert.True(DBHelper.ExecuteNonQueryRefund("insert into DS_BILLREFUND default values", out id));

            string jlh = DBHelper.ExecuteScalar("select JLH from DS_BILLREFUND where ID = :ID", new OracleParameter("ID", long.Parse(id)));
            // The test expects the new row's JLH to equal the current value of
            // DS_BILLREFUND_SEQUENCE.
            Assert.Equal(DBHelper.ExecuteScalar("select last_value from DS_BILLREFUND_SEQUENCE"), jlh);

            // When the insert fails, the out ID is the empty string.
            Assert.False(DBHelper.ExecuteNonQueryRefund("insert into no_such_table default values", out id));
            Assert.Equal("", id);
        }
    }
}
