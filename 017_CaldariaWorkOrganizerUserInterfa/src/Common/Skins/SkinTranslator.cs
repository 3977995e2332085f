/*
 * Resolves skin-specific strings, colors by default, for data binding by looking each key up in
 * the skins configuration for a skin type, and returns a fixed fallback color when the lookup
 * gives null or empty. A lazily created singleton reads the static configuration field, so a
 * constructor must have run before Instance to supply it.
 */
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using System;
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Skins
{
    public sealed class SkinTranslator : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Static, so each constructor call replaces the configuration used by every instance, the
        /// singleton included.
        /// </summary>
        private static IManageSkinsConfiguration _manageSkinsConfiguration = null;
        private static SkinTranslator _skinTranslator = null;
        private static object _syncLock = new object();
        private SkinType? _currentSkin = SkinType.One;
        private string DEFAULT_COLOR = "#0673cc";
        public SkinTranslator(IManageSkinsConfiguration manageSkinsConfiguration)
        {
            _manageSkinsConfiguration = manageSkinsConfiguration;
        }

        public static SkinTranslator Instance
        {
            get
            {
                if (_skinTranslator == null)
                {
                    // Double-checked locking makes concurrent first reads create only one
                    // instance.
                    lock (_syncLock)
                    {
                        if (_skinTranslator == null)
                        {
                            _skinTranslator = new SkinTranslator(_manageSkinsConfiguration);
                        }
                    }
                }
                return _skinTranslator;
            }
        }

        public string Translate(string key, SkinType skinType)
        {
            var value = _manageSkinsConfiguration.GetString(key, skinType);
            return !string.IsNullOrEmpty(value)? value : DEFAULT_COLOR;
        }

        public string this[string key]
        {
            get
            {
                string value = string.Empty;
                try
                {
                    // With no configuration the null-conditional yields null, giving the fallback;
                    // a null CurrentSkinType makes Value throw, and the catch then returns the
                    // fallback.
                    value = _manageSkinsConfiguration?.GetString(key, CurrentSkinType.Value);
                }
                catch(Exception ex)
                {
                    return !string.IsNullOrEmpty(value) ? value : DEFAULT_COLOR;
                }

                return !string.IsNullOrEmpty(value) ? value : DEFAULT_COLOR;
            }
        }

        public SkinType? CurrentSkinType
        {
            get
            {
                return _currentSkin;
            }
            set
            {
                if(_currentSkin != value)
                {
                    _currentSkin = value;
                    // An empty property name signals that all properties changed, so bindings
                    // re-read every indexer key.
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
                }
            }
        }
    }
}
