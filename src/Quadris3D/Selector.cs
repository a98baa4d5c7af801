/*
 * Tracks which field cells the player has picked for the current figure and highlights them. Cells
 * reach the shared selected list in two ways. One maps every block of field.figure onto the grid
 * from a grabbed block. The other adds them one at a time, and a pick that can't belong to the
 * same figure restarts the selection. DeleteSelected then turns the listed cells off, passes bombs
 * to the collector and adds one point. A raycast turns a screen point into the touched object.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace Quadris3D
{

    public class Selector
    {
        /// <summary>
        /// Cells picked so far, in pick order. Several methods append without checking for
        /// duplicates, and IsOneFigure measures from the first entry.
        /// </summary>
        public List<Cell> selected;
        private Field field;
        private BombCollector bombCollector;
        private TileType normalMaterial;
        /// <summary>
        /// Tile that highlighted cells switch to; bomb cells are never switched to it.
        /// </summary>
        private TileType hiLightMaterial;
        public Selector(Field field, BombCollector bombCollector)
        {
            this.field = field;
            this.bombCollector = bombCollector;
            selected = new List<Cell>();
            normalMaterial = TileType.Origin;
            hiLightMaterial = TileType.OriginSelected;
        }


        /// <summary>
        /// Clears only the isSelected flags and the list; it neither resets tiles nor redraws the
        /// field.
        /// </summary>
        public void DeselectAll()
        {
            foreach (var cell in selected) {
                cell.isSelected = false;
            }
            selected.Clear();
        }

        /// <summary>
        /// Adds one point per call however many cells are listed, hands bomb cells to the collector
        /// before they go off, then turns each listed cell off and unselected.
        /// </summary>
        public void DeleteSelected()
        {
            field.score++;
            foreach (var cell in selected)
            {
                if (cell.tile == TileType.Bomb)
                {
                    bombCollector.CollectBombs(cell);
                }
                cell.isOn = false;
                cell.isSelected = false;
            }
        }

        public void SelectRange()
        {
        }


        /// <summary>
        /// Unlike Select, this redraws the whole field instead of setting the highlight tile, and a
        /// cell already in the list is added again.
        /// </summary>
        public void SelectCell(Cell cell)
        {
            cell.isSelected = true;
            selected.Add(cell);
            field.DrawField();
        }


        public void ClearPrevSelected()
        {
            DeselectAll();
        }


        //подсветить фигуру под ячейкой fromCell, true если найдены все её блоки
        public bool HighLightFigureUnder(Cell fromCell, Transform takenFigureBlock)
        {
            // Starts from an empty list, so the final count covers only cells matched in this
            // call.
            ClearPrevSelected();

            // Ordering by the bool puts true first and the sort is stable, so the taken block
            // becomes blocks[0] and the rest keep their order. If the block isn't in the array,
            // the first block anchors instead, and an empty array throws at blocks[0].
            var blocksWithTakenFigureBlockAsFirstElement = field.figure.blockArray.OrderByDescending(v => v == takenFigureBlock);
            var blocks = blocksWithTakenFigureBlockAsFirstElement.ToArray();

            var takenFigureBlockLocalPosition = blocks[0].localPosition;
            // Shift that moves the taken block onto fromCell: fromCell (5,3) with the block at
            // (1,0) gives (4,3), so a block at (2,1) maps to cell (6,4).
            int changeU = fromCell.u - Mathf.RoundToInt(takenFigureBlockLocalPosition.x);//сдвиг
            int changeV = fromCell.v - Mathf.RoundToInt(takenFigureBlockLocalPosition.y);

            foreach (var block in blocks)
            {
                var localPosition = block.localPosition;
                var figurePartRelativeV = Mathf.RoundToInt(localPosition.y);
                int cellV = changeV + figurePartRelativeV;
                // Rows below 0 or above yLength are skipped; yLength itself passes this check.
                if (cellV < 0 || cellV > Store.yLength) continue;

                var figurePartRelativeU = Mathf.RoundToInt(localPosition.x);
                int cellU = changeU + figurePartRelativeU;

                Cell target = field.GetCellFromUV(cellU, cellV);
                // Missing or off cells aren't added, which makes the method return false.
                if (target == null || !target.isOn) continue;

                if (!target.isBomb())
                {
                    target.SetTile(hiLightMaterial);
                }
                // Bombs are counted but keep their tile; isSelected is not set here.
                selected.Add(target);
            }

            if (selected.Count() == blocks.Count()) return true;//same figure promotion
            return false;
        }


        //установить на ячейку и выделить
        public void Select(Cell cell)
        {
            // Marks, lists and highlights the cell without a full redraw; bomb cells keep their
            // tile.
            cell.isSelected = true;
            selected.Add(cell);
            if (!cell.isBomb())
            {
                cell.SetTile(hiLightMaterial);
            }
        }


        public void SelectFigureBlock(Cell cell)
        {
            // A second tap on a selected cell toggles it off and redraws to drop its highlight.
            if (cell.isSelected)
            {
                selected.Remove(cell);
                cell.isSelected = false;
                field.DrawField();
                return;
            }

            Select(cell);

            //фигура разобрана, выделены разные фигуры
            if (selected.Count > 1 && IsOneFigure() == false)
            {
                // Cells that can't all come from one figure are dropped, so the newest cell starts
                // a fresh selection.
                DeselectAll();
                Select(cell);
            }

        }


        public GameObject GetTouchedObject(Vector3 mousePosition)
        {
            // Casts from Camera.main through the screen point and returns the object owning the
            // hit transform, or null when nothing is hit.
            Ray ray = Camera.main.ScreenPointToRay(mousePosition);
            RaycastHit hit;
            if (!Physics.Raycast(ray, out hit)) return null;
            return hit.transform.gameObject;
        }



        //проверка могут ли выделенные блоки быть из одной фигуры
        bool IsOneFigure()
        {

            // Needs at least one selected cell; the first one is the reference every other cell is
            // measured from.
            var firstSelectedCell = new Vector3(selected[0].u, selected[0].v);
            // Each figure block in turn is tried as the match for the first cell; blocks whose
            // name contains Group are skipped on both sides.
            foreach (var figureBlock in field.figure.blockArray)
            {
                if (figureBlock.name.Contains("Group")) continue;
                int sameOffset = 0;
                foreach (var cmpBlock in field.figure.blockArray)
                {
                    if (cmpBlock.name.Contains("Group")) continue;
                    // Offset from the reference block to this block, matched against the offset
                    // from the first cell to each selected cell.
                    var v = figureBlock.localPosition - cmpBlock.localPosition;
                    var same = false;
                    foreach (var cell in selected)
                    {
                        var cP = new Vector3(cell.u, cell.v);
                        Vector3 localPosition = firstSelectedCell - cP;
                        // Column differences wrap over xLength*4 columns: with xLength 3, a
                        // difference of 10 becomes -2 and -9 becomes 3.
                        if (localPosition.x > Store.xLength * 4 - 4)
                        {
                            localPosition.x = localPosition.x - Store.xLength * 4;
                        }
                        if (localPosition.x < 4 - Store.xLength * 4)
                        {
                            localPosition.x = Store.xLength * 4 + localPosition.x;
                        }

                        same = same || v == localPosition;
                    }
                    if (same)
                        sameOffset++;
                    // True once as many blocks match a selected offset as there are selected
                    // cells; the count starts over for each reference block.
                    if (sameOffset == selected.Count)
                        return true;

                }
            }
            return false;
        }

    }
}
