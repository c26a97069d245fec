namespace BrideDex.Utility{
	/// <summary>
	/// 数据库类型
	/// </summary>
	public class ComDbName{
		/// <summary>
		/// 微软数据库
		/// </summary>
		public static readonly string MSSQL="MSSQL";
		/// <summary>
		/// MYSQL数据库
		/// </summary>
        public static readonly string MySQL="MYSQL";
		/// <summary>
		/// ORACLE数据库
		/// </summary>
		public static readonly string ORACLE="ORACLE";
	}	
}
