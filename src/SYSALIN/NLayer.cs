/*
 * A central table of physics layer indices and their bit masks (1 << index), plus a one-time setup
 * of the collision matrix. Only the first Init call runs InitLayer. It removes every collision for
 * the hit-box layers, stops units colliding with each other, and separates the HitFly layer from
 * units and hit boxes. The ground, wall, bridge, unit and hit indices are mutable statics, but
 * their masks are computed once in the static field initialisers, so changing an index later does
 * not update its mask.
 */
using UnityEngine;
namespace SYSALIN
{
    public class NLayer
    {
        public const int N_Default = 0;
        public const int N_TransparentFX = 1;
        public const int N_UI = 5;
        public const int N_UI1 = 8;
        public const int N_UI2 = 9;
        public const int N_UI3 = 10;
        public const int N_UI4 = 11;
        public const int N_UI5 = 12;

        public static LayerMask _Default = 1 << N_Default;

        public static int N_Ground = 16;
        public static int N_Wall = 17;
        public static int N_Bridge = 18;

        /// <summary>
        /// For example, N_Ground 16 gives 1 &lt;&lt; 16 = 65536, a mask with only bit 16 set.
        /// </summary>
        public static LayerMask _Ground = 1 << N_Ground;
        public static LayerMask _Wall = 1 << N_Wall;
        public static LayerMask _Bridge = 1 << N_Bridge;


        public static int N_Unit = 19;
        public static int N_UnitDead = 20;
        public static int N_HitBoxA = 21;
        public static int N_HitBoxD = 22;
        public static int N_HitBoxE = 23;
        public static int N_HitBoxZ = 24;
        public static int N_HitFly = 25;

        public static LayerMask _Unit = 1 << N_Unit;
        public static LayerMask _UnitDead = 1 << N_UnitDead;
        public static LayerMask _HitBoxA = 1 << N_HitBoxA;
        public static LayerMask _HitBoxD = 1 << N_HitBoxD;
        public static LayerMask _HitBoxE = 1 << N_HitBoxE;
        public static LayerMask _HitBoxZ = 1 << N_HitBoxZ;
        public static LayerMask _HitFly = 1 << N_HitFly;
        /// <summary>
        /// Union of the A, D and E hit-box masks. Z and HitFly are not included.
        /// </summary>
        public static LayerMask _HitBoxAll = _HitBoxA | _HitBoxD | _HitBoxE;


        public static LayerMask UI = 1 << N_UI;
        public static LayerMask UI1 = 1 << N_UI1;
        public static LayerMask UI2 = 1 << N_UI2;
        public static LayerMask UI3 = 1 << N_UI3;
        public static LayerMask UI4 = 1 << N_UI4;
        public static LayerMask UI5 = 1 << N_UI5;

        static bool _isInited = false;
        public static void Init()
        {
            if (_isInited)
                return;
            _isInited = true;

            InitLayer();
        }
        static void InitLayer()
        {
            // The A, D, E and Z layers each lose collision with all 32 layers, themselves
            // included.
            IgnoreLayerCollision(N_HitBoxA);
            IgnoreLayerCollision(N_HitBoxD);
            IgnoreLayerCollision(N_HitBoxE);
            IgnoreLayerCollision(N_HitBoxZ);
            // Units pass through each other but still collide with the other layers not switched
            // off here.
            Physics.IgnoreLayerCollision(N_Unit, N_Unit);
            IgnoreLayerCollision_HitFly();
        }
        static void IgnoreLayerCollision_HitFly()
        {
            // Of these pairs, only HitFly against Unit is not already covered by the loops above.
            Physics.IgnoreLayerCollision(N_HitFly, N_Unit);
            Physics.IgnoreLayerCollision(N_HitFly, N_HitBoxA);
            Physics.IgnoreLayerCollision(N_HitFly, N_HitBoxD);
            Physics.IgnoreLayerCollision(N_HitFly, N_HitBoxE);
            Physics.IgnoreLayerCollision(N_HitFly, N_HitBoxZ);
        }
        static void IgnoreLayerCollision(int n)
        {
            // Unity has layers 0 to 31, so the inclusive bound covers every layer.
            for (int i = 0; i <= 31; i++)
            {
                Physics.IgnoreLayerCollision(n, i);
            }
        }
    }
}
