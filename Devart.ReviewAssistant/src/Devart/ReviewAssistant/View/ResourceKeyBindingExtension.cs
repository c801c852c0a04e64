using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace Devart.ReviewAssistant.View
{
	/// <summary>
	/// An extension for resource keys to be used for setting up a control in XAML.
	/// </summary>
	public class ResourceKeyBindingExtension : MarkupExtension
	{
		/// <summary>
		/// Gets or sets the async state.
		/// </summary>
		/// <value>
		/// The async state.
		/// </value>
		[DefaultValue("")]
		public object AsyncState
		{
			get { return asyncState; }
			set { asyncState = value; }
		}

		/// <summary>
		/// Gets or sets a value that indicates whether to evaluate the path relative to the data item
		/// or to the data source object.
		/// </summary>
		/// <value>
		/// The bind directly to source.
		/// </value>
		[DefaultValue(false)]
		public bool BindsDirectlyToSource
		{
			get { return bindsDirectlyToSource; }
			set { bindsDirectlyToSource = value; }
		}

		/// <summary>
		/// Gets or sets an object of type Converter that converts the unit of measurement pulled from the binding.
		/// </summary>
		/// <value>
		/// The converter.
		/// </value>
		[DefaultValue("")]
		public IValueConverter Converter
		{
			get { return converter; }
			set { converter = value; }
		}

		/// <summary>
		/// Gets or sets the culture of the converter.
		/// </summary>
		/// <value>
		/// The converter culture.
		/// </value>
		[TypeConverter(typeof(CultureInfoIetfLanguageTagConverter))]
		[DefaultValue("")]
		public CultureInfo ConverterCulture
		{
			get { return converterCulture; }
			set { converterCulture = value; }
		}

		/// <summary>
		/// Gets or sets an object to supply to the converter.
		/// </summary>
		/// <value>
		/// The converter parameter.
		/// </value>
		[DefaultValue("")]
		public object ConverterParameter
		{
			get { return converterParameter; }
			set { converterParameter = value; }
		}

		/// <summary>
		/// Gets or sets the name of the element to use as the binding source object.
		/// </summary>
		/// <value>
		/// The name of the element.
		/// </value>
		[DefaultValue("")]
		public string ElementName
		{
			get { return elementName; }
			set { elementName = value; }
		}

		/// <summary>
		/// Gets or sets the path to the binding source property.
		/// </summary>
		/// <value>
		/// The path.
		/// </value>
		[DefaultValue("")]
		public PropertyPath Path
		{
			get { return path; }
			set { path = value; }
		}

		/// <summary>
		/// Gets or sets a value that indicates the location of the binding source relative to
		/// the position of the binding target.
		/// </summary>
		/// <value>
		/// The relative source.
		/// </value>
		[DefaultValue("")]
		public RelativeSource RelativeSource
		{
			get { return relativeSource; }
			set { relativeSource = value; }
		}

		/// <summary>
		/// Gets or sets the object you are binding to.
		/// </summary>
		/// <value>
		/// The source.
		/// </value>
		[DefaultValue("")]
		public object Source
		{
			get { return source; }
			set { source = value; }
		}

		/// <summary>
		/// Gets or sets a string, which xPath filter that selects specific elements in an XmlDataProvider object to
		/// which the binding engine binds.
		/// </summary>
		/// <value>
		/// The x path.
		/// </value>
		[DefaultValue("")]
		public string XPath
		{
			get { return xPath; }
			set { xPath = value; }
		}

		/// <summary>
		/// Gets or sets a string that specifies how to format the binding if it displays the bound value as a string.
		/// </summary>
		/// <value>
		/// The string format.
		/// </value>
		[DefaultValue("")]
		public string StringFormat
		{
			get { return stringFormat; }
			set { stringFormat = value; }
		}

		private object asyncState;
		private bool bindsDirectlyToSource;
		private IValueConverter converter;
		private CultureInfo converterCulture;
		private object converterParameter;
		private string elementName;
		private PropertyPath path;
		private RelativeSource relativeSource;
		private object source;
		private string xPath;
		private string stringFormat;

		/// <summary>
		/// When implemented in a derived class, returns an object that is set
		/// as the value of the target property for this markup extension.
		/// </summary>
		/// <param name="serviceProvider">Object that can provide services for the markup extension.</param>
		/// <returns>
		/// The object value to set on the property where the extension is applied.
		/// </returns>
		public override Object ProvideValue(IServiceProvider serviceProvider)
		{
			// The inner binding is always OneWay, since its value is used only to look up a
			// resource.
			Binding binding = new Binding
			{
				BindsDirectlyToSource = BindsDirectlyToSource,
				Mode = BindingMode.OneWay,
				Path = Path,
				XPath = XPath,
			};

			// Only one source is used, chosen in this order: ElementName, then RelativeSource,
			// then Source; with none set, the binding uses the DataContext.
			if (ElementName != null)
			{
				binding.ElementName = ElementName;
			}
			else if (RelativeSource != null)
			{
				binding.RelativeSource = RelativeSource;
			}
			else if (Source != null)
			{
				binding.Source = Source;
			}

			// The user's converter, parameter and format go to the lookup converter, not to the
			// inner binding, so they act on the value before the resource lookup.
			ResourceLookupConverter lookupConverter = new ResourceLookupConverter();
			lookupConverter.SetConverter(Converter);
			lookupConverter.SetConverterParameter(ConverterParameter);
			lookupConverter.SetStringFormat(StringFormat);

			// The first binding passes the target element itself, so the converter can look up the
			// resource from that element's place in the tree.
			MultiBinding multiBinding = new MultiBinding
			{
				Bindings =
				{
					new Binding {RelativeSource = new RelativeSource(RelativeSourceMode.Self)},
					binding,
				},
				Converter = lookupConverter,
			};
			return multiBinding.ProvideValue(serviceProvider);
		}
	}

	/// <summary>
	/// Builds attached properties that turn a resource key into a dynamic resource reference on a
	/// chosen dependency property.
	/// </summary>
	public static class ResourceKeyBindingPropertyFactory
	{
		#region fields
		#endregion //fields

		#region methods
		public static DependencyProperty CreateResourceKeyBindingProperty(DependencyProperty boundProperty, Type ownerClass)
		{
			// The attached property takes the bound property's name plus "ResourceKey"; for
			// example, Style gives "StyleResourceKey". Each name may be registered only once per
			// owner type.
			DependencyProperty resourceKeyProperty = DependencyProperty.RegisterAttached(
				boundProperty.Name + "ResourceKey", typeof(object), ownerClass,
				new PropertyMetadata(null, delegate (DependencyObject dp, DependencyPropertyChangedEventArgs args)
				{
					// Only FrameworkElement targets are handled; on any other object the key is
					// stored but has no effect.
					if (dp is FrameworkElement)
					{
						// A null key clears the bound property; any other key sets a dynamic
						// reference, so the value follows changes to the resource.
						if (args.NewValue == null)
						{
							dp.SetValue(boundProperty, null);
						}
						else
						{
							((FrameworkElement)dp).SetResourceReference(boundProperty, args.NewValue);
						}
					}
				}));
			return resourceKeyProperty;
		}
		#endregion //methods
	}

	/// <summary>
	/// Attached properties for setting Style and Image.Source by resource key in XAML.
	/// </summary>
	public static class ResourceKeyBindings
	{
		#region fields
		public static DependencyProperty StyleResourceKeyBindingProperty = ResourceKeyBindingPropertyFactory.CreateResourceKeyBindingProperty(FrameworkElement.StyleProperty, typeof(ResourceKeyBindings));
		public static DependencyProperty SourceResourceKeyBindingProperty = ResourceKeyBindingPropertyFactory.CreateResourceKeyBindingProperty(Image.SourceProperty, typeof(ResourceKeyBindings));
		#endregion //fields

		#region methods
		public static void SetStyleResourceKeyBinding(DependencyObject dp, object resourceKey)
		{
			dp.SetValue(StyleResourceKeyBindingProperty, resourceKey);
		}

		public static object GetStyleResourceKeyBinding(DependencyObject dp)
		{
			return dp.GetValue(StyleResourceKeyBindingProperty);
		}

		public static void SetSourceResourceKeyBinding(DependencyObject dp, object resourceKey)
		{
			dp.SetValue(SourceResourceKeyBindingProperty, resourceKey);
		}

		public static object GetSourceResourceKeyBinding(DependencyObject dp)
		{
			return dp.GetValue(SourceResourceKeyBindingProperty);
		}
		#endregion //methods
	}
}
