/*
 * Declares an empty MockDataStore class in the services namespace.
 */
namespace MzansiStats.Services
{
    public class MockDataStore
    {
    }
}
