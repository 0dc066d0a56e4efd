/*
 * Wraps Oracle access through System.Data.OracleClient as static helpers. Most calls get a fresh,
 * unopened connection from GetConnection, built from the server, service and login in setting.ini,
 * then open it, run one command and close it before returning. The GetReader overloads are the
 * exception: they leave closing to the reader. The ExecuteNonQuery overloads, ExecuteNonQueryNum
 * and ExecuteNonQueryRefund run inside a transaction and report success as a bool or a count.
 * Scalar helpers return text, and select helpers fill a DataSet and hand back its first table.
 * Most helpers swallow errors and signal them through false, 0, an empty string or null, while the
 * ExecuteSelectCommand overloads let exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;

namespace Mydb
{
    public class DBHelper
    {
        /// <summary>
        /// Uses a full connect descriptor rather than a net service name, with host and service
        /// name filled from a new SettingManager, which rereads setting.ini on every call. The port
        /// is fixed at 1521 and the session asks for a dedicated server. The connection comes back
        /// unopened, and whoever receives it must close it.
        /// </summary>
        public static OracleConnection GetConnection()
        {
            SettingManager setting = new SettingManager();
            string connectionString;
            connectionString = string.Format(@"Data Source=(DESCRIPTION =  
                                                                    (ADDRESS_LIST =  
                                                                      (ADDRESS = (PROTOCOL = TCP)(HOST = {0})(PORT = 1521))  
                                                                    )  
                                                                    (CONNECT_DATA =  
                                                                      (SERVICE_NAME = {1})  
                                                                      (SERVER = DEDICATED)
                                                                    )
                                                                  );User Id={2};Password={3};", setting.ServerIP, setting.ServerName, setting.UserName, setting.UserPass);
            return new OracleConnection(connectionString);
        }
        /// <summary>
        /// 通用函数：处理安全化后的sql字符串
        /// </summary>
        /// <param name="safeSql"></param>
        /// <returns></returns>       
        public static bool ExecuteNonQuery(string safeSql)
        {
            // Stays -1 unless the command completes, so the result is false both on any error and
            // when no rows are touched; e.g. an UPDATE whose WHERE matches nothing gives 0 and
            // returns false.
            int result = -1;
            OracleCommand cmd = new OracleCommand(safeSql, GetConnection());
            OracleTransaction trans = null;
            try
            {
                cmd.Connection.Open();
                // If Open throws, trans is still null and the catch skips the rollback.
                trans = cmd.Connection.BeginTransaction();
                cmd.Transaction = trans;
                result = cmd.ExecuteNonQuery();
                // Commit runs only after ExecuteNonQuery succeeds; any exception is swallowed in
                // the catch after the rollback.
                trans.Commit();
            }
            catch(Exception)
            {
                if (trans != null)
                    trans.Rollback();
            }
            finally
            {
                cmd.Connection.Close();
            }

            return result > 0;
        }

        /// <summary>
        /// 重载方法1：可以处理ComandText是sqlnoquery 语句（insert，delete，update）
        /// 返回值： >0 数据正确执行
        ///         -1  sql,连接等有异常             
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="values"></param>
        /// <returns>bool</returns>        
        public static bool ExecuteNonQuery(string sql, params OracleParameter[] values)
        {
            // Same transaction, rollback and return rule as the overload above; the caller's
            // parameter objects are added to this command as they are.
            int result = -1;
            OracleCommand cmd = new OracleCommand(sql, GetConnection());
            cmd.Parameters.AddRange(values);
            OracleTransaction trans = null;
            try
            {
                cmd.Connection.Open();
                trans = cmd.Connection.BeginTransaction();
                cmd.Transaction = trans;
                result = cmd.ExecuteNonQuery();
                trans.Commit();
            }
            catch (Exception)
            {
                if (trans != null)
                    trans.Rollback();
            }
            finally
            {
                cmd.Connection.Close();
            }

            return result > 0;
        }

        /// <summary>
        ///重载方法2:返回只包含第一行第一列的值，其余行与列将被忽略
        /// </summary>
        /// <param name="safeSql"></param>
        /// <returns></returns>      
        public static string ExecuteScalar(string safeSql)
        {
            // Stays empty when the query returns no row (null), a database NULL (DBNull) or fails,
            // so callers cannot tell these apart; e.g. SELECT MAX(x) over an empty table yields
            // DBNull and returns "".
            string result = string.Empty;
            OracleCommand cmd = new OracleCommand(safeSql, GetConnection());
            try
            {
                cmd.Connection.Open();
                object obj = cmd.ExecuteScalar();
                if ((obj != null) && (!Convert.IsDBNull(obj)))
                {
                    // ToString formats numbers and dates by the current culture.
                    result = obj.ToString();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                cmd.Connection.Close();
                cmd.Parameters.Clear();
            }
            return result;
        }

        /// <summary>
        /// 重载方法1：可以处理ComandText是sqlescalar 语句（select count（1），max（2）,min(2)）
        /// select count（1），sum（1）,max（2） from dual
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="values"></param>
        /// <returns></returns>      
        public static string ExecuteScalar(string sql, params OracleParameter[] values)
        {
            // Parameterised twin of the overload above with the same empty-string result;
            // ExecuteNonQueryRefund uses it to look up an ID after its commit.
            string result = string.Empty;
            OracleCommand cmd = new OracleCommand(sql, GetConnection());
            cmd.Parameters.AddRange(values);
            try
            {
                cmd.Connection.Open();
                object obj = cmd.ExecuteScalar();
                if ((obj != null) && (!Convert.IsDBNull(obj)))
                {
                    result = obj.ToString();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                cmd.Connection.Close();
                // Clearing detaches the caller's parameters from this command once it has run.
                cmd.Parameters.Clear();
            }
            return result;
        }

        /// <summary>
        /// 向前只读的数据读取器对象
        /// </summary>
        /// <param name="safeSql"></param>
        /// <returns></returns>
        public static OracleDataReader GetReader(string safeSql)
        {
            OracleCommand cmd = new OracleCommand(safeSql, GetConnection());
            OracleDataReader reader = null;
            try
            {
                cmd.Connection.Open();
                // With CloseConnection, closing the reader closes its connection, so the caller
                // must close or dispose the reader. On any error, the connection is closed here,
                // null is returned and the caller has to check for it.
                reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (Exception)
            {
                cmd.Connection.Close();
            }
            return reader;
        }

        /// <summary>
        /// Same contract as the overload above: the reader owns the connection through
        /// CloseConnection, and null comes back on failure.
        /// </summary>
        public static OracleDataReader GetReader(string sql, params OracleParameter[] values)
        {
            OracleCommand cmd = new OracleCommand(sql, GetConnection());
            cmd.Parameters.AddRange(values);
            OracleDataReader reader = null;
            try
            {
                cmd.Connection.Open();
                reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (Exception)
            {
                cmd.Connection.Close();
            }
            return reader;
        }

        /// <summary>
        /// 重载方法7：返回一个表 DataTable
        /// </summary>
        /// <param name="safeSql"></param>
        /// <returns></returns>  
        public static DataTable ExecuteSelectCommand(string safeSql)
        {
            DataSet dsData = new DataSet();
            OracleCommand cmd = new OracleCommand(safeSql, GetConnection());            
            try
            {
                cmd.Connection.Open();
                OracleDataAdapter da = new OracleDataAdapter(cmd);
                da.Fill(dsData);
            }
            catch(Exception exp)
            {
                // As in the other overloads, errors here reach the caller instead of being
                // swallowed.
                throw exp;
            }
            finally
            {
                cmd.Connection.Close();                
            }
            // For a SELECT, Fill adds a table even when no rows come back, so Tables[0] exists and
            // carries the columns.
            return dsData.Tables[0];
        }        

        /// <summary>
        /// 重载方法2：返回一个表 DataTable ！！!Fill方法追加
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="values"></param>
        /// <returns></returns>  
        public static DataTable ExecuteSelectCommand(string sql, params OracleParameter[] values)
        {
            DataSet dsData = new DataSet();
            OracleCommand cmd = new OracleCommand(sql, GetConnection());
            try
            {
                cmd.Parameters.AddRange(values);                
                cmd.Connection.Open();
                OracleDataAdapter da = new OracleDataAdapter(cmd);
                da.Fill(dsData);
            }
            catch (Exception)
            { throw; }
            finally
            {
                cmd.Connection.Close();
                // Besides being closed, the connection is disposed, since it was made for this
                // call alone.
                cmd.Connection.Dispose();            
            }
            return dsData.Tables[0];
        }

        #region StoredProcedure
        /// <summary>
        /// 重载方法3：执行存储过程NonQuery 如ProcessOrder ！！！update，insert,delete，
        /// </summary>
        /// <param name="procedureName"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        public static bool ExecuteStoredProcedure(string procedureName, params OracleParameter[] values)
        {
            // Turns false only on an exception; affected rows are not checked, so a procedure that
            // changes nothing still reports true.
            bool b = true;
            OracleCommand cmd = new OracleCommand(procedureName, GetConnection());
            cmd.CommandType = CommandType.StoredProcedure;
            try
            {
                // The caller's parameter objects are added as they are, so values the procedure
                // writes to Output parameters can be read from them after the call.
                cmd.Parameters.AddRange(values);
                cmd.Connection.Open();
                cmd.ExecuteNonQuery();
            }
            catch(Exception)
            {
                b = false;
            }
            finally
            {
                cmd.Connection.Close();
            }
            return b;
        }

        /// <summary>
        /// 重载方法4：执行存储过程返回表SelectStoredProcedure ！！!查询，包含select的存储
        /// </summary>
        /// <param name="procedureName"></param>        
        /// <returns></returns>
        public static DataTable ExecuteSelectStoredProcedure(string procedureName, params OracleParameter[] values)
        {
            // Stays null unless Fill yields a table; any error, including a procedure with no
            // result set (Tables[0] then throws), is swallowed, so callers must check for null.
            DataTable dt=null;
            DataSet dsData = new DataSet();
            OracleCommand cmd = new OracleCommand(procedureName, GetConnection());
            cmd.CommandType = CommandType.StoredProcedure;
            try
            {
                cmd.Parameters.AddRange(values);
                cmd.Connection.Open();                
                OracleDataAdapter da = new OracleDataAdapter(cmd);
                da.Fill(dsData);
                dt = dsData.Tables[0];                
            }
            catch (Exception)
            {

            }
            finally
            {
                cmd.Connection.Close();
            }
            return dt;
        }

        /// <summary>
        /// 方法追加！！！
        /// 重载方法5： 
        /// </summary>        
        public static DataTable ExecuteSelectStoredProcedure(OracleCommand cmd)
        {
            DataTable dt=null;
            DataSet dsData = new DataSet();
            // Whatever connection cmd carried is replaced by a new one, and cmd keeps it, closed,
            // afterwards; the command's own CommandType is used as set.
            cmd.Connection=GetConnection();
            try
            {
                cmd.Connection.Open();                
                OracleDataAdapter da = new OracleDataAdapter(cmd);
                da.Fill(dsData);
                dt = dsData.Tables[0];                
            }
            catch (Exception)
            {

            }
            finally
            {
                cmd.Connection.Close();
            }
            return dt;
        }

        /// <summary>
        /// 方法追加！！！
        /// 重载方法6：
        /// 执行一个OracleCommand，返回一个表 DataTable
        /// </summary>
        /// <param name="cmd"></param> 
        /// <returns></returns>
        public static DataTable ExecuteSelectCommand(OracleCommand cmd)
        {
            // Unlike the overload above, cmd.Connection is used as given, so the command must
            // already have one, e.g. from CreateCommand; it is opened and closed here but not
            // disposed.
            DataSet dsData = new DataSet();
            try
            {
                cmd.Connection.Open();         
                OracleDataAdapter da = new OracleDataAdapter(cmd);
                da.Fill(dsData);                
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                cmd.Connection.Close();
            }
            return dsData.Tables[0];
        }

        /// <summary>
        /// 传入参数
        /// 创建command
        /// </summary>
        /// <param name="procedureName"></param>
        /// <returns></returns>
        public static OracleCommand CreateCommand(string procedureName)
        {
            // The command is bound to a fresh, unopened connection; the helper that runs it opens
            // and closes it.
            OracleCommand cmd = GetConnection().CreateCommand();
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = procedureName;
            return cmd;
        }

        /// <summary>
        /// 存储过程，取出数据表
        /// </summary>
        /// <param name="procedureName"></param>
        /// <returns></returns>
        public static DataSet GetDataTablesProce(string procedureName)
        {
            // Returns the whole DataSet, one table per result set; on error the exception is
            // dropped and the DataSet comes back as it stood, possibly with no tables.
            DataSet dsData = new DataSet();
            OracleCommand cmd = DBHelper.CreateCommand(procedureName);
            try
            {
                cmd.Connection.Open();
                OracleDataAdapter da = new OracleDataAdapter(cmd);
                da.Fill(dsData);
            }
            catch (Exception)
            {
            }
            finally
            {
                cmd.Connection.Close();
            }
            return dsData;
        }
        #endregion

        /// <summary>
        /// 执行多条SQL语句，实现数据库事务。
        /// </summary>
        /// <param name="SQLStringList">多条SQL语句</param>        
        public static int ExecuteNonQueryNum(List<string> SQLStringList)
        {
            // All statements share one connection and one transaction, so they are committed
            // together or not at all.
            using (OracleConnection conn = DBHelper.GetConnection())
            {
                conn.Open();
                OracleCommand cmd = new OracleCommand();
                cmd.Connection = conn;
                OracleTransaction tx = conn.BeginTransaction();
                cmd.Transaction = tx;
                try
                {
                    int count = 0;
                    for (int n = 0; n < SQLStringList.Count; n++)
                    {
                        string strsql = SQLStringList[n];
                        // Entries whose trimmed text is empty or one character long are skipped;
                        // e.g. for ["update a set b=1", "  ", ";"] only the first runs, and count
                        // sums the rows each executed statement affects.
                        if (strsql.Trim().Length > 1)
                        {
                            cmd.CommandText = strsql;
                            count += cmd.ExecuteNonQuery();
                        }
                    }
                    tx.Commit();
                    return count;
                }
                catch
                {
                    // On any failure, including a null entry in the list, everything is rolled
                    // back and 0 is returned, the same value as a run that affected no rows.
                    tx.Rollback();
                    return 0;
                }
                finally
                {
                    cmd.Connection.Close();
                }
            }
        }

        /// <summary>
       /// 退赔明细
       /// </summary>
       /// <param name="safeSql"></param>
       /// <returns></returns>       
        public static bool ExecuteNonQueryRefund(string safeSql, out string Id)
        {
            using (OracleConnection conn = DBHelper.GetConnection())
            {
                conn.Open();
                using (OracleTransaction trans = conn.BeginTransaction())
                {
                    OracleCommand cmd = new OracleCommand();
                    cmd.Connection = conn;
                    cmd.Transaction = trans;
                    // Set before the try so the out parameter has a value on every return path,
                    // including the catch.
                    Id =string.Empty;
                    try
                    {   
                        cmd.CommandType = CommandType.StoredProcedure;
                        // The procedure receives the INSERT text and a sequence name and hands
                        // back a JLH value, up to 1000 characters, through the output parameter;
                        // that value later finds the row in DS_BILLREFUND.
                        cmd.CommandText = "proc_DS_BILLREFUND_GetItemJLH";
                        cmd.Parameters.Add("strInsertSQL", OracleType.VarChar);
                        cmd.Parameters.Add("seqName", OracleType.VarChar);
                        cmd.Parameters.Add("JLH", OracleType.VarChar, 1000);
                        cmd.Parameters["JLH"].Direction = ParameterDirection.Output;
                        cmd.Parameters["strInsertSQL"].Value = safeSql;
                        cmd.Parameters["seqName"].Value = "DS_BILLREFUND_SEQUENCE";                        
                        int iResult = cmd.ExecuteNonQuery();
                        string jlh = cmd.Parameters["JLH"].Value.ToString();
                        trans.Commit();
                        // The lookup runs after the commit through ExecuteScalar on a separate
                        // connection, which sees only committed rows; if it fails or finds
                        // nothing, Id is empty while the result still depends only on iResult.
                        string sql = "select ID from DS_BILLREFUND where JLH=:JLH";
                        Id=DBHelper.ExecuteScalar(sql, new OracleParameter("JLH", jlh));
                        return iResult > 0;
                    }
                    catch (Exception)
                    {
                        trans.Rollback();
                        return false;
                    }
                    finally
                    {
                        cmd.Connection.Close();
                    }
                }
            }
        }
    }
}
