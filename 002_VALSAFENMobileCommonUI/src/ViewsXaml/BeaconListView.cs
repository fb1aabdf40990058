/*
 * List view that shades its rows in alternating colours by row index.
 */
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
    public class BeaconListView : ListView
    {
        public BeaconListView ()
        {
            // default cachingStrategy
        }

        public BeaconListView (ListViewCachingStrategy cachingStrategy) : base (cachingStrategy)
        {
            // specific cachingStrategy
        }


        /// <summary>
        /// Index 0 gets the lighter colour and index 1 the darker one, and so on. The cast expects
        /// every cell to be a ViewCell.
        /// </summary>
        protected override void SetupContent(Cell content, int index)
        {
            base.SetupContent(content, index);
            (content as ViewCell).View.BackgroundColor = (index % 2 == 0) ? Color.FromRgb(0xFC, 0xFC, 0xFD) : Color.FromRgb(0xF4, 0xf5, 0xf7);
        }
    }
}
