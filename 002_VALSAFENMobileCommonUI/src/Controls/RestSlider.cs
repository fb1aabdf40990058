/*
 * Slider whose output labels are the entries of SliderOutputHelper.RestValueList, added once
 * during construction.
 */
using System.Collections.Generic;
using VALSAFEN.Mobile.Common.Helpers;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
    public class RestSlider : SliderEx
    {
        protected override void LoadResources(ITranslateManager translateManager)
        {
            _outputs.AddRange(SliderOutputHelper.RestValueList);
        }
	}
}
