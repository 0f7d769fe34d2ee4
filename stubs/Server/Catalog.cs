// Placeholder for the ticket catalog stand-in, written on another branch (this file is replaced on merge).
namespace StubServer;

public static partial class Server
{
    public static void MapCatalog(this WebApplication app) { }
}
