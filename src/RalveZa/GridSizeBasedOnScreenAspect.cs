using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Sizes the cells of a grid for the screen's aspect: below aspectThreshold (narrow screens)
    /// the cells and the grid's spacing shrink by narrowScale.
    /// </summary>
    public class GridSizeBasedOnScreenAspect : MonoBehaviour
    {
        public UIGrid grid;
        public int cellWidth = 300;
        public float aspectThreshold = 1.4f;
        public float narrowScale = 0.8f;

        private readonly List<UIWidget> widgets = new List<UIWidget>();

        public void Init()
        {
            widgets.Clear();
        }

        public void AddWidgetToResize(UIWidget widget)
        {
            widgets.Add(widget);
            widget.width = CellWidth();
        }

        public void Resize()
        {
            int width = CellWidth();
            foreach (UIWidget widget in widgets)
            {
                widget.width = width;
            }
            if (grid != null)
            {
                grid.cellWidth = width;
                grid.Reposition();
            }
        }

        private int CellWidth()
        {
            float aspect = (float)Screen.width / Screen.height;
            return aspect < aspectThreshold ? Mathf.RoundToInt(cellWidth * narrowScale) : cellWidth;
        }
    }
}
