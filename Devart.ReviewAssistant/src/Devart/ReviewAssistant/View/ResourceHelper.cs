/*
 * Loads the add-in's XAML resource dictionaries from its own assembly and caches each one by name,
 * so every later request for the same name returns the same ResourceDictionary instance.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// The add-in's resource dictionaries (View/Resources/*.xaml), loaded once by name.
    /// </summary>
    public static class ResourceHelper
    {
        private static readonly Dictionary<string, ResourceDictionary> dictionaries = new Dictionary<string, ResourceDictionary>();

        public static ResourceDictionary CommonStyles
        {
            get { return GetResource("CommonStyles"); }
        }

        public static ResourceDictionary GetResource(string name)
        {
            ResourceDictionary dictionary;
            // On a miss, the name becomes the file name in the pack URI: "CommonStyles" loads
            // View/Resources/CommonStyles.xaml. If setting Source throws, nothing is cached, so
            // the next call tries again.
            if (!dictionaries.TryGetValue(name, out dictionary))
            {
                dictionary = new ResourceDictionary
                {
                    Source = new Uri("pack://application:,,,/Devart.ReviewAssistant;component/src/Devart/ReviewAssistant/View/Resources/" + name + ".xaml")
                };
                dictionaries.Add(name, dictionary);
            }
            return dictionary;
        }
    }
}
