using System;
using VALSAFEN.Mobile.Common.Properties;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.Extensions
{
    /// <summary>
    /// XAML markup extension {ex:Translate Key}: the text of a key in Properties.Resources.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension, ITranslateManager
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return Translate(Text);
        }

        /// <summary>
        /// An unknown key is returned as it is.
        /// </summary>
        public string Translate(string key)
        {
            if (key == null)
                return string.Empty;
            return Resources.ResourceManager.GetString(key, Resources.Culture) ?? key;
        }
    }
}
