using System;
using System.Linq;
using Wave_API_Communicator.Models.Layouts;

namespace Wave_API_Communicator.Logic
{
    public static class Optimize
    {
        /// <summary>Shifts all items so that the leftmost column and the top row are at 0.</summary>
        public static Layout Normalize(Layout layout)
        {
            if (layout.items.Count == 0)
            {
                return layout;
            }
            var minLeft = layout.items.Min(i => i.left);
            var minTop = layout.items.Min(i => i.top);
            foreach (var item in layout.items)
            {
                item.left -= minLeft;
                item.right -= minLeft;
                item.top -= minTop;
                item.bottom -= minTop;
            }
            return layout;
        }

        /// <summary>
        /// Packs the items, in reading order (top, then left), into a near square grid of one cell
        /// each, starting at 0,0, so no gaps or overlaps remain.
        /// </summary>
        public static Layout Layout(Layout layout)
        {
            if (layout == null)
            {
                return new Layout();
            }
            var ordered = layout.items.OrderBy(i => i.top).ThenBy(i => i.left).ToList();
            var columns = (int)Math.Ceiling(Math.Sqrt(ordered.Count));
            for (var n = 0; n < ordered.Count; n++)
            {
                ordered[n].left = n % columns;
                ordered[n].top = n / columns;
                ordered[n].right = ordered[n].left + 1;
                ordered[n].bottom = ordered[n].top + 1;
            }
            layout.items = ordered;
            return layout;
        }
    }
}
