/*
 * A pass-through ISecurity shared as a single instance: the key setter ignores its value and
 * Update returns the Octets unchanged.
 */
namespace Aio
{
    /// <summary>
    /// 空加密器
    /// </summary>
    public sealed class NullSecurity : ISecurity
    {
        private NullSecurity()
        {

        }

        public static readonly NullSecurity Instance = new NullSecurity();

        public Octets Parameter { set { } }

        public Octets Update(Octets o)
        {
            return o;
        }
    }
}
