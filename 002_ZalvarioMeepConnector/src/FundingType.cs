/*
 * Enumerates two funding types, Individual as 1 and Bulk as 2, leaving zero unassigned.
 */
namespace Zalvario.Meep.Connector
{
    public enum FundingType
    {
        Individual = 1,
        Bulk,
    }
}
