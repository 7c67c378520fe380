/*
 * Positions the active children of this object in rows or lines and then, if asked, shifts them so
 * the block is centred. Sort is the entry point. It chooses count-based wrapping (SortByNum) or
 * length-based wrapping (SortByLong). Each of these places children one after another, tracks the
 * largest absolute corner reached and returns it as the extent. SortCenter then moves every child
 * by half that extent on the axes flagged for centring. The public static overloads turn a Forward
 * value into fixed vectors. The private overloads do the placement, using one shared cell size or
 * each child's sizeDelta.
 */
using UnityEngine;

namespace Origami
{
    public class OSort : MonoBehaviour
    {
        /// <summary>
        /// The vector tables below give each value its meaning. SortByLong limits line length on y
        /// for values starting with Up or Down and on x for values starting with Left or Right.
        /// SortCenter negates the x shift for each value containing Right and the y shift for each
        /// value containing Up.
        /// </summary>
        public enum Forward {
            UpLeft,
            UpRight,
            DownLeft,
            DownRight,
            LeftUp,
            LeftDown,
            RightUp,
            RightDown
        }

        /// <summary>
        /// When true, Sort wraps after a fixed count of items taken from o_MaxNum. When false, it
        /// wraps when a line would reach past o_MaxWidth.
        /// </summary>
        [SerializeField]
        protected bool o_IsNum;
        /// <summary>
        /// A count of zero or below means no wrapping: all active children go on one line.
        /// </summary>
        [SerializeField]
        protected int o_MaxNum;     //一行多少个
        /// <summary>
        /// When true, every child is laid out in the same o_CellSize box and new lines also step by
        /// that cell. When false, each child uses its own sizeDelta and lines step by o_LineWidth.
        /// </summary>
        [SerializeField]
        protected bool o_IsUseCell;
        /// <summary>
        /// Centring is applied after layout by SortCenter, using half of the extent the layout
        /// returned.
        /// </summary>
        [SerializeField]
        protected bool o_IsCenterX;
        [SerializeField]
        protected bool o_IsCenterY;
        /// <summary>
        /// This is compared with the absolute coordinate of the next free position on the line
        /// axis, so it bounds how far from this object's origin a line may reach.
        /// </summary>
        [SerializeField]
        protected float o_MaxWidth = 200;   //一行多宽
        [SerializeField]
        protected Forward o_Forward = Forward.RightDown;
        /// <summary>
        /// Used only when o_IsUseCell is false. It is the side of the square that separates one
        /// line's first item from the next line's first item.
        /// </summary>
        [SerializeField]
        protected float o_LineWidth = 50;   //行宽
        /// <summary>
        /// Used only when o_IsUseCell is true. Every item and every line step uses this size.
        /// </summary>
        [SerializeField]
        protected Vector2 o_CellSize = new Vector2(50, 50); //单元格大小

        #region 属性
        /// <summary>
        /// These setters only store values. Children keep their old positions until Sort is called
        /// again.
        /// </summary>
        public bool IsNum {
            get {
                return o_IsNum;
            }

            set {
                o_IsNum = value;
            }
        }
        public bool IsUseCell{
			get{
				return o_IsUseCell;
			}
			set{
				o_IsUseCell = value;
			}
		}
        public float MaxWidth {
            get {
                return o_MaxWidth;
            }

            set {
                o_MaxWidth = value;
            }
        }

        public int MaxNum {
            get {
                return o_MaxNum;
            }

            set {
                o_MaxNum = value;
            }
        }

        public Forward SortForward {
            get {
                return o_Forward;
            }

            set {
                o_Forward = value;
            }
        }

        public float LineWidth {
            get {
                return o_LineWidth;
            }

            set {
                o_LineWidth = value;
            }
        }

        public Vector2 CellSize {
            get {
                return o_CellSize;
            }

            set {
                o_CellSize = value;
            }
        }

        public bool IsCenterX {
            get {
                return o_IsCenterX;
            }

            set {
                o_IsCenterX = value;
            }
        }

        public bool IsCenterY {
            get {
                return o_IsCenterY;
            }

            set {
                o_IsCenterY = value;
            }
        }
        #endregion

        /// <summary>
        /// Layout must run before centring, because SortCenter needs the extent that the layout
        /// returns. With no children, both layout paths return Vector2.zero and the shift is zero.
        /// </summary>
        public void Sort()
        {
            if (o_IsNum)
            {
                SortCenter(SortPosByMaxNum());
            }
            else
			{
                SortCenter(SortPosByMaxWidth());
            }
        }

        private void SortCenter(Vector2 size)
        {
            // This is half the extent on each axis that is centred and zero on the other axis. The
            // extent holds absolute values, so its sign is chosen per direction below.
            Vector3 offset = new Vector3(o_IsCenterX ? 0.5f * size.x : 0, o_IsCenterY ? 0.5f * size.y : 0, 0);
            // Example: with extent (200, 100) and both centre flags on, RightDown gives (-100, 50)
            // and UpLeft gives (100, -50).
            switch (SortForward) {
                case Forward.UpLeft:
                    // Assigning a Vector2 to the Vector3 offset sets z to 0, so the shift never
                    // changes a child's local z.
                    offset = new Vector2(offset.x, -offset.y);
                    break;
                case Forward.UpRight:
                    offset = new Vector2(-offset.x, -offset.y);
                    break;
                case Forward.DownLeft:
                    offset = new Vector2(offset.x, offset.y);
                    break;
                case Forward.DownRight:
                    offset = new Vector2(-offset.x, offset.y);
                    break;
                case Forward.LeftUp:
                    offset = new Vector2(offset.x, -offset.y);
                    break;
                case Forward.LeftDown:
                    offset = new Vector2(offset.x, offset.y);
                    break;
                case Forward.RightUp:
                    offset = new Vector2(-offset.x, -offset.y);
                    break;
                case Forward.RightDown:
                    offset = new Vector2(-offset.x, offset.y);
                    break;
                // An unknown value keeps the unsigned half extent.
                default:
                    break;
            }

            // This loop does not check activeSelf, so inactive children, which the layout leaves
            // in place, are shifted as well.
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                child.localPosition = child.localPosition + offset;
            }
        }

        private Vector2 SortPosByMaxNum()
        {
            // Both branches return the extent of the laid-out block, which Sort hands to
            // SortCenter.
            if(o_IsUseCell){
				return SortByNum(transform, o_Forward, o_MaxNum, o_CellSize);
			}else{
				return SortByNum(transform, o_Forward, o_MaxNum, o_LineWidth);
			}
        }

        private Vector2 SortPosByMaxWidth()
        {
            if(o_IsUseCell){
				return SortByLong(transform, o_Forward, o_MaxWidth, o_CellSize);
			}else{
				return SortByLong(transform, o_Forward, o_MaxWidth, o_LineWidth);
			}
        }

        #region SortByNum

		/// <summary>
		/// Each direction becomes three points for the worker: the item pivot, the point of a
		/// placed item where the next item starts, and the point of a line's first cell where the
		/// next line starts. In every row, nextStart differs from the pivot in one coordinate and
		/// pivotNext differs in the other. For RightDown these are (0,1), (1,1) and (0,0). An
		/// unknown value lays nothing out and returns zero.
		/// </summary>
		public static Vector2 SortByNum(Transform t, Forward sortForward, int maxNum, Vector2 cellSize)
		{
			switch (sortForward) {
				case Forward.UpLeft:
					return SortByNum(t, new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 0), maxNum, cellSize);
				case Forward.UpRight:
					return SortByNum(t, new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 0), maxNum, cellSize);
				case Forward.DownLeft:
					return SortByNum(t, new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 1), maxNum, cellSize);
				case Forward.DownRight:
					return SortByNum(t, new Vector2(0, 1), new Vector2(0, 0), new Vector2(1, 1), maxNum, cellSize);
				case Forward.LeftUp:
					return SortByNum(t, new Vector2(1, 0), new Vector2(0, 0), new Vector2(1, 1), maxNum, cellSize);
				case Forward.LeftDown:
					return SortByNum(t, new Vector2(1, 1), new Vector2(0, 1), new Vector2(1, 0), maxNum, cellSize);
				case Forward.RightUp:
					return SortByNum(t, new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), maxNum, cellSize);
				case Forward.RightDown:
					return SortByNum(t, new Vector2(0, 1), new Vector2(1, 1), new Vector2(0, 0), maxNum, cellSize);
				default:
					return Vector2.zero;
			}
		}

        /// <summary>
        /// Returns the largest absolute x and y reached by any item's far corner, measured from the
        /// origin. Zero children give Vector2.zero without touching anything.
        /// </summary>
        private static Vector2 SortByNum(Transform t, Vector2 pivot, Vector2 pivotNext, Vector2 nextStart, int maxNum, Vector2 cellSize)
		{
			if (t.childCount == 0)
				return Vector2.zero;

			// start is the first position of the current line and itemNext is where the next item
			// goes. size is the running extent. All three begin at this object's origin.
			Vector2 start = Vector2.zero;
			Vector2 itemNext = start;
			Vector2 size = start;
			if (maxNum > 0) {
				// groupData counts down the places left in the current line.
				int groupData = maxNum;
				for (int i = 0; i < t.childCount; i++) {
					// The component is used without a null check, so each child is expected to
					// carry a RectTransform.
					var c = t.GetChild(i).GetComponent<RectTransform>();
					// Inactive children take no slot: they neither move nor count toward maxNum.
					if (!c.gameObject.activeSelf)
						continue;
					ORect rect = new ORect(itemNext, cellSize, pivot);
                    // The child is placed at the cell's point that matches its own pivot, because
                    // Unity measures a RectTransform's localPosition at its pivot. This lets
                    // children with different pivots fill the same cell.
                    c.localPosition = rect.GetPostion(c.pivot);

					// Measured at the item's far corner, so the extent includes its whole rect.
					size = CompSize(size, rect.GetPostion(Vector2.one - pivot));

					// Example with maxNum 3: the third active child brings groupData to 0. The
					// fourth child then starts a new line.
					groupData--;
					if (groupData == 0) {
						// The next line is derived from the previous line's first cell, not from
						// its last item, so lines stay aligned however many items the last one
						// held.
						ORect grect = new ORect(start, cellSize, pivot);
						start = grect.GetPostion(nextStart);
						itemNext = start;
						groupData = maxNum;
					} else {
						itemNext = rect.GetPostion(pivotNext);
					}
				}
			} else {
				// A maxNum of zero or below puts every active child on one unbroken line.
				for (int i = 0; i < t.childCount; i++) {
					var c = t.GetChild(i).GetComponent<RectTransform>();
					if (!c.gameObject.activeSelf)
						continue;
					ORect rect = new ORect(itemNext, cellSize, pivot);
					// itemNext moves on before the assignment, but rect already holds this item's
					// box, so placement matches the counted branch.
					itemNext = rect.GetPostion(pivotNext);
                    c.localPosition = rect.GetPostion(c.pivot);
					size = CompSize(size, rect.GetPostion(Vector2.one - pivot));
				}
			}
			return size;
		}

		/// <summary>
		/// Uses the same direction table as the cell overload. Only the final argument differs.
		/// </summary>
		public static Vector2 SortByNum(Transform t, Forward sortForward, int maxNum, float lineWidth)
		{
			switch (sortForward) {
				case Forward.UpLeft:
					return SortByNum(t, new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 0), maxNum, lineWidth);
				case Forward.UpRight:
					return SortByNum(t, new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 0), maxNum, lineWidth);
				case Forward.DownLeft:
					return SortByNum(t, new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 1), maxNum, lineWidth);
				case Forward.DownRight:
					return SortByNum(t, new Vector2(0, 1), new Vector2(0, 0), new Vector2(1, 1), maxNum, lineWidth);
				case Forward.LeftUp:
					return SortByNum(t, new Vector2(1, 0), new Vector2(0, 0), new Vector2(1, 1), maxNum, lineWidth);
				case Forward.LeftDown:
					return SortByNum(t, new Vector2(1, 1), new Vector2(0, 1), new Vector2(1, 0), maxNum, lineWidth);
				case Forward.RightUp:
					return SortByNum(t, new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), maxNum, lineWidth);
				case Forward.RightDown:
					return SortByNum(t, new Vector2(0, 1), new Vector2(1, 1), new Vector2(0, 0), maxNum, lineWidth);
				default:
					return Vector2.zero;
			}
		}

        /// <summary>
        /// Follows the same walk as the cell version, with two differences. Each item's box is the
        /// child's own sizeDelta, so mixed sizes step by their own length along the line. A new
        /// line steps from the line's first item by a lineWidth-sided square.
        /// </summary>
        private static Vector2 SortByNum(Transform t, Vector2 pivot, Vector2 pivotNext, Vector2 nextStart, int maxNum, float lineWidth)
		{
			if (t.childCount == 0)
				return Vector2.zero;

			Vector2 start = Vector2.zero;
			Vector2 itemNext = start;
			Vector2 size = start;
			if (maxNum > 0) {
				int groupData = maxNum;
				for (int i = 0; i < t.childCount; i++) {
					var c = t.GetChild(i).GetComponent<RectTransform>();
					if (!c.gameObject.activeSelf)
						continue;
					// sizeDelta equals the rect size only for children whose anchors meet at one
					// point. Stretched children report their size offset instead.
					ORect rect = new ORect(itemNext, c.sizeDelta, pivot);
                    c.localPosition = rect.GetPostion(c.pivot);

					// lineWidth never enters size, so the extent comes only from the item boxes.
					size = CompSize(size, rect.GetPostion(Vector2.one - pivot));

					groupData--;
					if (groupData == 0) {
						ORect grect = new ORect(start, Vector2.one * lineWidth, pivot);
						start = grect.GetPostion(nextStart);
						itemNext = start;
						groupData = maxNum;
					} else {
						itemNext = rect.GetPostion(pivotNext);
					}
				}
			} else {
				for (int i = 0; i < t.childCount; i++) {
					var c = t.GetChild(i).GetComponent<RectTransform>();
					if (!c.gameObject.activeSelf)
						continue;
					ORect rect = new ORect(itemNext, c.sizeDelta, pivot);
					itemNext = rect.GetPostion(pivotNext);
                    c.localPosition = rect.GetPostion(c.pivot);
					size = CompSize(size, rect.GetPostion(Vector2.one - pivot));
				}
			}
			return size;
		}

        #endregion

        #region SortByLong

        /// <summary>
        /// Adds a fourth vector that selects the axis maxWidth limits: (0,1) for Up and Down values
        /// and (1,0) for Left and Right values. The other three vectors match SortByNum's table.
        /// </summary>
        public static Vector2 SortByLong(Transform t, Forward sortForward, float maxWidth, Vector2 cellSize)
		{
			switch (sortForward) {
				case Forward.UpLeft:
					return SortByLong(t, new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 0), new Vector2(0, 1), maxWidth, cellSize);
				case Forward.UpRight:
					return SortByLong(t, new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 0), new Vector2(0, 1), maxWidth, cellSize);
				case Forward.DownLeft:
					return SortByLong(t, new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 1), new Vector2(0, 1), maxWidth, cellSize);
				case Forward.DownRight:
					return SortByLong(t, new Vector2(0, 1), new Vector2(0, 0), new Vector2(1, 1), new Vector2(0, 1), maxWidth, cellSize);
				case Forward.LeftUp:
					return SortByLong(t, new Vector2(1, 0), new Vector2(0, 0), new Vector2(1, 1), new Vector2(1, 0), maxWidth, cellSize);
				case Forward.LeftDown:
					return SortByLong(t, new Vector2(1, 1), new Vector2(0, 1), new Vector2(1, 0), new Vector2(1, 0), maxWidth, cellSize);
				case Forward.RightUp:
					return SortByLong(t, new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 0), maxWidth, cellSize);
				case Forward.RightDown:
					return SortByLong(t, new Vector2(0, 1), new Vector2(1, 1), new Vector2(0, 0), new Vector2(1, 0), maxWidth, cellSize);
				default:
					return Vector2.zero;
			}
		}

		/// <summary>
		/// Places items along a line until the next free position would lie more than maxWidth from
		/// the origin on the line axis, then starts a new line. It returns the same far-corner
		/// extent as SortByNum.
		/// </summary>
		private static Vector2 SortByLong(Transform t, Vector2 pivot, Vector2 pivotNext, Vector2 nextStart, Vector2 lineMaxForward, float maxWidth, Vector2 cellSize)
		{
			if (t.childCount == 0)
				return Vector2.zero;

			Vector2 start = Vector2.zero;
			Vector2 itemNext = start;
			// first marks an empty line. The first item of a line is placed without the length
			// test, so an item longer than maxWidth still gets a line of its own and the loop
			// keeps moving.
			bool first = true;
			Vector2 size = start;
			for (int i = 0; i < t.childCount; i++) {
				var c = t.GetChild(i).GetComponent<RectTransform>();
				if (!c.gameObject.activeSelf)
					continue;
				ORect rect = new ORect(itemNext, cellSize, pivot);
				// itemNext moves on before the test, so the test uses this item's far edge rather
				// than its start.
				itemNext = rect.GetPostion(pivotNext);
				if (first) {
                    c.localPosition = rect.GetPostion(c.pivot);
                    first = false;

					size = CompSize(size, rect.GetPostion(Vector2.one - pivot));
				} else if (Mathf.Abs(itemNext.x * lineMaxForward.x) + Mathf.Abs(itemNext.y * lineMaxForward.y) > maxWidth) {
					ORect grect = new ORect(start, cellSize, pivot);
					// Like SortByNum, the new line steps from the first cell of the line just
					// finished.
					start = grect.GetPostion(nextStart);
					itemNext = start;
					first = true;

					// This undoes the loop's increment so the same child is tried again as the
					// first item of the new line. Its rejected box is recomputed from start.
					i--;
				} else {
                    c.localPosition = rect.GetPostion(c.pivot);

					size = CompSize(size, rect.GetPostion(Vector2.one - pivot));
				}
			}
			return size;
		}

		public static Vector2 SortByLong(Transform t, Forward sortForward, float maxWidth, float lineWidth)
		{
			switch (sortForward) {
				case Forward.UpLeft:
					return SortByLong(t, new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 0), new Vector2(0, 1), maxWidth, lineWidth);
				case Forward.UpRight:
					return SortByLong(t, new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 0), new Vector2(0, 1), maxWidth, lineWidth);
				case Forward.DownLeft:
					return SortByLong(t, new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 1), new Vector2(0, 1), maxWidth, lineWidth);
				case Forward.DownRight:
					return SortByLong(t, new Vector2(0, 1), new Vector2(0, 0), new Vector2(1, 1), new Vector2(0, 1), maxWidth, lineWidth);
				case Forward.LeftUp:
					return SortByLong(t, new Vector2(1, 0), new Vector2(0, 0), new Vector2(1, 1), new Vector2(1, 0), maxWidth, lineWidth);
				case Forward.LeftDown:
					return SortByLong(t, new Vector2(1, 1), new Vector2(0, 1), new Vector2(1, 0), new Vector2(1, 0), maxWidth, lineWidth);
				case Forward.RightUp:
					return SortByLong(t, new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 0), maxWidth, lineWidth);
				case Forward.RightDown:
					return SortByLong(t, new Vector2(0, 1), new Vector2(1, 1), new Vector2(0, 0), new Vector2(1, 0), maxWidth, lineWidth);
				default:
					return Vector2.zero;
			}
		}

		/// <summary>
		/// Wraps the same way as the cell version, but each child's sizeDelta gives its box and
		/// lines step by a lineWidth square.
		/// </summary>
		private static Vector2 SortByLong(Transform t, Vector2 pivot, Vector2 pivotNext, Vector2 nextStart, Vector2 lineMaxForward, float maxWidth, float lineWidth)
		{
			if (t.childCount == 0)
				return Vector2.zero;

			Vector2 start = Vector2.zero;
			Vector2 itemNext = start;
			bool first = true;
			Vector2 size = start;
			for (int i = 0; i < t.childCount; i++) {
				var c = t.GetChild(i).GetComponent<RectTransform>();
				if (!c.gameObject.activeSelf)
					continue;
				ORect rect = new ORect(itemNext, c.sizeDelta, pivot);
				itemNext = rect.GetPostion(pivotNext);
				if (first) {
                    c.localPosition = rect.GetPostion(c.pivot);
                    first = false;

					size = CompSize(size, rect.GetPostion(Vector2.one - pivot));
				} else if (Mathf.Abs(itemNext.x * lineMaxForward.x) + Mathf.Abs(itemNext.y * lineMaxForward.y) > maxWidth) {
					ORect grect = new ORect(start, Vector2.one * lineWidth, pivot);
					start = grect.GetPostion(nextStart);
					itemNext = start;
					first = true;

					i--;
				} else {
                    c.localPosition = rect.GetPostion(c.pivot);

					size = CompSize(size, rect.GetPostion(Vector2.one - pivot));
				}
			}
			return size;
		}

        #endregion
        /// <summary>
        /// Keeps the larger absolute value on each axis. Callers start from Vector2.zero, so the
        /// result is never negative. Example: old (100, 50) and item (-150, 20) give (150, 50).
        /// </summary>
        private static Vector2 CompSize(Vector2 old, Vector2 item)
        {
            if (Mathf.Abs(item.x) > old.x)
                old.x = Mathf.Abs(item.x);
            if (Mathf.Abs(item.y) > old.y)
                old.y = Mathf.Abs(item.y);
            return old;
        }
    }
}
