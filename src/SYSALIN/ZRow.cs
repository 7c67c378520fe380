/*
 * Plain key-value holders with public fields; the two-type form can be built empty or with both
 * values, the three-type form only empty.
 */
namespace SYSALIN
{
    /// <summary>
    /// 一行数据：键 + 值
    /// </summary>
    public class ZRow<TK, TV>
    {
        public TK K;
        public TV V;

        public ZRow()
        {
        }

        public ZRow(TK k, TV v)
        {
            K = k;
            V = v;
        }
    }

    /// <summary>
    /// 一行数据：键 + 两个值
    /// </summary>
    public class ZRow<TK, TV, TV2>
    {
        public TK K;
        public TV V;
        public TV2 V2;
    }
}
