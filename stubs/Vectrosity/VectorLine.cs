// Stand-in for the Vectrosity line-drawing asset: the game only declares VectorLine fields and never draws with them.
namespace Vectrosity
{
    public class VectorLine { }
}
