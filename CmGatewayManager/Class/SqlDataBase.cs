namespace CmGatewayManager.Class
{
    /// <summary>
    /// The admin tool's name for the database the gateway uses: one implementation serves both
    /// (ELVIZOData.SqlDataBase), so SelectStruct, DMLStruct, ChoiceDbSelect, ChoiceDbDML,
    /// IP_DbSelect and DataBaseName are reached through this name as well.
    /// </summary>
    public class SqlDataBase : ELVIZOData.SqlDataBase
    {
    }
}
