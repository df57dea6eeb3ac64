// Stand-in for the accounting program's interface assembly (Potens.Interface), which can't be had:
// the enum types of PERSALDO's Dim and Metadim columns, with the values the sample company stores.
namespace Potens.Interface
{
    public enum DIM_ENUM { HUVUDKONTO = 0, KST = 1, PROJ = 2 };

    public enum METADIM_ENUM { IB = 2, LOPANDE = 4 };
}
