// Stand-in for the Poly2Tri library (not the real library): the code only imports its namespace.
namespace Poly2Tri
{
    public class P2T { }
}
