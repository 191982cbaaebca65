using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace welrerio.Resources
{
    /// <summary>
    /// {resource:Translate key}: the text of an AppLanguage key in the chosen language.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension<string>
    {
        public string Text { get; set; }

        public string ProvideValue(IServiceProvider serviceProvider) => AppLanguage.ResourceManager.GetString(Text, AppLanguage.Culture);

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    /// <summary>
    /// {resource:MaterialIcons Name}: the glyph of a Material Icons icon.
    /// </summary>
    [ContentProperty(nameof(Name))]
    public class MaterialIconsExtension : IMarkupExtension<string>
    {
        public const string Close = "\uE5CD";

        public string Name { get; set; }

        public string ProvideValue(IServiceProvider serviceProvider) => (string)typeof(MaterialIconsExtension).GetField(Name).GetValue(null);

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
