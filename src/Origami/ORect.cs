/*
 * Axis-aligned rectangle described by a pivot point Position, a Size and a Pivot fraction. It
 * offers derived edges and corners, point and rectangle tests, random sampling and grid splitting.
 * Every edge is computed on read from these three public fields, so changing any of them moves all
 * derived values at once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Origami {
    public class ORect {
        public Vector2 Size = Vector2.zero;        //尺寸
        public Vector2 Position = Vector2.zero;    //位置
        public Vector2 Pivot = new Vector2(0.5f, 0.5f);             //中心点

        /// <summary>
        /// Pivot keeps its default (0.5, 0.5), so the position given here is the centre.
        /// </summary>
        public ORect(Vector2 position, Vector2 size) {
            this.Size = size;
            this.Position = position;
        }
        public ORect(Vector2 position, Vector2 size, Vector2 pivot) {
            this.Size = size;
            this.Position = position;
            this.Pivot = pivot;
        }

        //获得某个位置
        public Vector2 GetPostion(Vector2 pivot) {
            // Returns the point at the given fraction of the size measured from the bottom-left
            // corner, independent of this.Pivot. (0.5, 0.5) gives the centre and (1, 1) the
            // top-right corner.
            return new Vector2(xMin + Size.x * pivot.x, yMin + Size.y * pivot.y);
        }

        public float Width {
            get {
                return this.Size.x;
            }
        }
        public float Height {
            get {
                return this.Size.y;
            }
        }


        /// <summary>
        /// x and y return Position, which is the pivot point, not the left or bottom edge.
        /// </summary>
        public float x {
            get {
                return this.Position.x;
            }
        }
        public float xMax {
            get {
                // Example: Position (10, 0), Size (4, 2) and Pivot (0.5, 0.5) give xMin 8, xMax
                // 12, yMin -1 and yMax 1. With Pivot (0, 0), the same Position becomes the
                // bottom-left corner: xMin 10, xMax 14.
                return this.Position.x + Size.x * (1 - this.Pivot.x);
            }
        }
        public float xMin {
            get {
                return this.Position.x - Size.x * this.Pivot.x;
            }
        }
        public float y {
            get {
                return this.Position.y;
            }
        }
        public float yMax {
            get {
                return this.Position.y + Size.y * (1 - this.Pivot.y);
            }
        }
        public float yMin {
            get {
                return this.Position.y - Size.y * this.Pivot.y;
            }
        }

        public Vector2 Max {
            get {
                return new Vector2(xMax, yMax);
            }
        }
        public Vector2 Min {
            get {
                return new Vector2(xMin, yMin);
            }
        }
        /// <summary>
        /// Corner names assume y points up: UpLeft is (xMin, yMax) and LeftDown is the minimum
        /// corner.
        /// </summary>
        public Vector2 UpLeft {
            get {
                return new Vector2(xMin, yMax);
            }
        }
        public Vector2 UpRight {
            get {
                return Max;
            }
        }
        public Vector2 LeftDown {
            get {
                return Min;
            }
        }
        public Vector2 RightDown {
            get {
                return new Vector2(xMax, yMin);
            }
        }



        /// <summary>
        /// 包含位置
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public bool ContainsPos(Vector2 pos) {
            // Edges are inclusive, so a point exactly on an edge counts as inside.
            if (pos.x < xMin || pos.x > xMax || pos.y > yMax || pos.y < yMin) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 与另一个矩形碰撞返回值
        /// </summary>
        /// <param name="rc"></param>
        /// <returns></returns>
        public int ContainsRect(ORect rc) {
            // Counts how many of rc's four corners lie in this rect, from 0 to 4; 4 means rc is
            // fully inside. Only rc's corners are tested, so 0 is also returned when this rect
            // lies wholly inside rc.
            return (ContainsPos(rc.UpLeft) ? 1 : 0)
            + (ContainsPos(rc.UpRight) ? 1 : 0)
            + (ContainsPos(rc.LeftDown) ? 1 : 0)
            + (ContainsPos(rc.RightDown) ? 1 : 0);
        }

        /// <summary>
        /// 碰撞
        /// </summary>
        /// <param name="rc"></param>
        /// <returns></returns>
        public bool OverlapRect(ORect rc) {
            // Rejects on any separating axis; rectangles that only touch along an edge count as
            // overlapping.
            if (this.xMin > rc.xMax)
                return false;
            if (this.xMax < rc.xMin)
                return false;
            if (this.yMin > rc.yMax)
                return false;
            if (this.yMax < rc.yMin)
                return false;
            return true;
        }

        /// <summary>
        /// 矩形内随机位置
        /// </summary>
        /// <returns></returns>
        public Vector2 GetRandomPosInRect() {
            // Uses UnityEngine.Random.Range with float bounds, which can return either end value.
            return new Vector2(
                Random.Range(xMin, xMax),
                Random.Range(yMin, yMax));
        }

        /// <summary>
        /// 切分矩形
        /// </summary>
        /// <param name="widthNum">组成的X个数</param>
        /// <param name="heightNum">组成的Y个数</param>
        /// <returns></returns>
        public List<ORect> SplitRect(int widthNum, int heightNum) {
            List<ORect> listRect = new List<ORect>();
            // Cell size divides width and height evenly. A count of zero or less makes the loops
            // run zero times, so an empty list is returned.
            Vector2 srect_size = new Vector2(this.Width / widthNum, this.Height / heightNum);
            for (int i = 0; i < widthNum; i++) {
                for (int j = 0; j < heightNum; j++) {
                    // Each cell's Position is its own pivot point, so the cells tile the rect
                    // exactly. Width 10 from xMin 0, split in 2 with Pivot.x 0.5, gives cell x
                    // positions 2.5 and 7.5. Cells are added column by column, bottom row first.
                    Vector2 pos = new Vector2(this.xMin + (i + this.Pivot.x) * srect_size.x,
                                             this.yMin + (j + this.Pivot.y) * srect_size.y);
                    listRect.Add(new ORect(pos, srect_size, this.Pivot));
                }
            }
            return listRect;
        }

    }
}
