// Stand-in for WPFLocalizeExtension.Engine.LocalizeDictionary (the WPFLocalizeExtension package is
// served by no registry here): only the members that TedsBasic and the Loc extension call.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Threading;

namespace WPFLocalizeExtension.Engine
{
    public class LocalizeDictionary : INotifyPropertyChanged
    {
        private static readonly LocalizeDictionary _instance = new LocalizeDictionary();
        private readonly Dictionary<string, ResourceManager> _managers = new Dictionary<string, ResourceManager>();
        private CultureInfo _culture = CultureInfo.CurrentUICulture;

        public static LocalizeDictionary Instance
        {
            get { return _instance; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The text for a key of the form "Assembly:Resource:Name" (for example
        /// "TedsBasic:Language:FileMenu") in the current Culture; null when it is not found.
        /// </summary>
        public string this[string key]
        {
            get
            {
                var parts = key.Split(':');
                var baseName = parts[0] + "." + parts[1];
                ResourceManager manager;
                if (!_managers.TryGetValue(baseName, out manager))
                {
                    var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == parts[0]);
                    if (assembly == null)
                    {
                        return null;
                    }
                    manager = new ResourceManager(baseName, assembly);
                    _managers[baseName] = manager;
                }
                return manager.GetString(parts[2], _culture);
            }
        }

        /// <summary>
        /// The culture the texts are shown in; setting it also makes it the current thread's
        /// culture and tells listeners that it changed.
        /// </summary>
        public CultureInfo Culture
        {
            get { return _culture; }
            set
            {
                _culture = value;
                Thread.CurrentThread.CurrentCulture = value;
                Thread.CurrentThread.CurrentUICulture = value;
                var handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs("Culture"));
                    // "Item[]" tells bindings to the indexer (the Loc extension's) to read again.
                    handler(this, new PropertyChangedEventArgs("Item[]"));
                }
            }
        }
    }
}
