/*
 * Lays out a table view as a grid. Cells form lines of numRowsOrCols across the scroll axis, and
 * each line takes one step of grid size plus spacing along it. UpdateCellsPosition stores one
 * offset per cell plus an end marker, GetCellPosition adds the place within the line, and
 * CheckIndex widens the visible range to whole lines. Start installs the fixed cell size before
 * the base starts. TableCellsCompare orders cells by Index.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace UIExt
{
    public class UITableGrid : UITableview
    {
        public float gridWidth = 100;
        public float gridHeight = 100;

        /* 网格每行列数 */
        public int numRowsOrCols = 1;     

        protected override void Start()
        {
            // Set before base.Start so the base table uses the grid size.
            this.tableCellSizeForIndex = CellSizeForIndex;
            base.Start();
        }

        protected override uint CheckIndex(ref uint startIdx, ref uint endIdx)
        {
            uint numberOfCells = this.numberCellsInTableview(this);

            if (numberOfCells == 0)
            {
                // With no cells it returns 0 and leaves both indexes unchanged.
                return 0;
            }
            uint maxIdx = numberOfCells - 1;

            float offset = GetScrollviewOffset();
            // clipOffsetDeltaMin widens the visible window on both ends.
            float startOffset = offset - clipOffsetDeltaMin;


            startIdx = GetIndexByOffset(startOffset);
            if (startIdx == UITableview.InvalidIndex)
            {
                // An offset with no matching index maps to the last index.
                startIdx = maxIdx;
            }

            // Rounds start down to its line's first cell; with 3 per line, index 7 becomes 6.
            if (startIdx != 0)
            {
                uint mod = startIdx % (uint)numRowsOrCols;
                startIdx -= mod;
            }


            if (this.scrollview.movement == UIScrollView.Movement.Horizontal)
            {
                // The far edge is the start offset plus the view size along the scroll axis.
                offset += this.scrollview.panel.GetViewSize().x;
            }
            else
            {
                offset += this.scrollview.panel.GetViewSize().y;
            }

            float endOffset = offset + clipOffsetDeltaMin;

            endIdx = GetIndexByOffset(endOffset);
            if (endIdx == UITableview.InvalidIndex)
            {
                endIdx = maxIdx;
            }

            // Extends end to its line's last cell, capped at the last index; with 3 per line and
            // 10 cells, end 4 becomes 5, and end 9 stays.
            if (endIdx != maxIdx)
            {
                uint row = (endIdx / (uint)numRowsOrCols);
                uint maxIdxOfRow = ((row + 1) * (uint)numRowsOrCols) - 1; 
                while (endIdx < maxIdx && endIdx < maxIdxOfRow)
                {
                    ++endIdx;
                }
            }

            return numberOfCells ;
        }

        public override void UpdateCellsPosition()
        {
            this.cellsPosition.Clear();

            uint numOfCells = numberCellsInTableview(this);
            if (numOfCells > 0)
            {
                // One extra slot holds the end marker.
                int count = (int)numOfCells + 1;
                if (cellsPosition.Capacity < count)
                {
                    cellsPosition.Capacity = count;
                }

                float pos = 0;
                uint i = 0;
           
                float space = 0;
                float step = 0;
                               
                if (this.scrollview.movement == UIScrollView.Movement.Horizontal)
                {
                    space = this.horizontalSpace;
                    // For example, width 100 and gap 10 gives a step of 110.
                    step = space + gridWidth;
                }
                else
                {
                    space = this.verticalSpace;
                    step = space + gridHeight;
                }
                // Each cell in a full line shares the line's offset. For example, 7 cells at 3 per
                // line with step 110 and gap 10 give 0,0,0,110,110,110,220 and then an end marker
                // of 330−10=320.
                uint row = numOfCells / (uint)numRowsOrCols;
                for (i = 0; i < row; i++)
                {
                    for (int j = 0; j < numRowsOrCols; j++)
                    {
                         this.cellsPosition.Add(pos);
                        
                    }
                    pos += step;
                }

                uint column = numOfCells % (uint)numRowsOrCols;
                if (column > 0)
                {
                    for (i = 0; i < column; i++)
                    {
                        this.cellsPosition.Add(pos);
                    }
                    pos += step;
                }

                // 方便查找relocated cell的index
                this.cellsPosition.Add(pos - space);
            }
        }

        /// <summary>
        /// The index modulo the line size gives the place within the line: along y for horizontal
        /// scrolling, along x for vertical. Top-down fill negates the offset so lines run downward;
        /// with 3 per line, width 100 and gap 10, index 5 sits at x 220 plus offsetX.
        /// </summary>
        protected override Vector3 GetCellPosition(uint idx)
        {
            float offset = GetOffsetByIndex(idx);
            uint mod = idx % (uint)numRowsOrCols;
            if (this.scrollview.movement == UIScrollView.Movement.Horizontal)
            {
                if (mod == 0)
                {
                    return new Vector3(offset + offsetX, mod * gridHeight + offsetY, 0);
                }
                else
                {
                    return new Vector3(offset + offsetX, mod * (gridHeight + verticalSpace) + offsetY, 0);
                }
            }
            else
            {
                if (verticalFillOrder == TableViewVerticalFillOrder.TableViewFillTopDown)
                {
                    //vertical
                    if (mod == 0)
                    {
                        return new Vector3(mod * gridWidth + offsetX, -offset + offsetY, 0);
                    }
                    else
                    {
                        return new Vector3(mod * (gridWidth + horizontalSpace) + offsetX, -offset + offsetY, 0);
                    }

                }
                else
                {
                    if (mod == 0)
                    {
                        return new Vector3(mod * gridWidth + offsetX, offset + offsetY, 0);
                    }
                    else
                    {
                        return new Vector3(mod * (gridWidth + horizontalSpace) + offsetX, offset + offsetY, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Every index has the same size, including its spacing on the scroll axis.
        /// </summary>
        public override float GetCellSize(uint idx)
        {
            if (this.scrollview.movement == UIScrollView.Movement.Horizontal)
            {
                return gridWidth+horizontalSpace;
            }
            else
            {
                return gridHeight + verticalSpace;
            }
        }

        Vector2 CellSizeForIndex(UITableview view, uint idx)
        {
            return new Vector2(gridWidth, gridHeight);
        }
    }

    public class TableCellsCompare : IComparer
    {
        public int Compare(object x, object y)
        {
            // Orders cells by ascending Index using the difference of the two indexes.
            return (int)(((UITableviewCell)x).Index - ((UITableviewCell)y).Index);
        }
    }
}
