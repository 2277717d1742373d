/*
 * Enumerates company states with explicit values 1 through 5, so no member maps to zero.
 */
namespace Zalvario.Meep.Connector
{
    public enum CompanyStatus
    {
        New=1,
        UnderEvaluation=2,
        Approved=3,
        Declined=4,
        Configured=5,
    }
}
