/*
 * Holds the database type, read once from the configuration's DataType connection string.
 */
using System.Configuration;

namespace BrideDex.Utility
{
    public class ConstantBase
    {
        //指定应用使用的数据库类型
        public static readonly string APP_DATA_TYPE = ConfigurationManager.ConnectionStrings["DataType"].ToString();
    }	
}
