// Stand-in for WPFLocalizeExtension.Extensions.LocExtension (the WPFLocalizeExtension package is
// served by no registry here): only what the main window's XAML calls.
using System;
using System.Windows.Data;
using System.Windows.Markup;
using WPFLocalizeExtension.Engine;

namespace WPFLocalizeExtension.Extensions
{
    /// <summary>
    /// {Loc Assembly:Resource:Name} yields that text in LocalizeDictionary's Culture and follows
    /// it when the Culture changes.
    /// </summary>
    public class Loc : MarkupExtension
    {
        public Loc()
        {
        }

        public Loc(string key)
        {
            Key = key;
        }

        [ConstructorArgument("key")]
        public string Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var binding = new Binding("[" + Key + "]")
            {
                Source = LocalizeDictionary.Instance,
                Mode = BindingMode.OneWay
            };
            return binding.ProvideValue(serviceProvider);
        }
    }
}
