/*
 * Collects constant strings to pass as the Justification of SuppressMessage attributes, so
 * suppressions of code analysis rules can share one wording. Being const, each value is copied
 * into referencing assemblies when they are built, so editing a string here reaches other
 * assemblies only after they are rebuilt.
 */
namespace Devart.Common
{
	/// <summary>
	/// Static class which embodies constant strings used as SuppressMessage justification.
	/// </summary>
	public static class SuppressMessageJustifications
	{
		#region Contants

		/// <summary>
		/// Attribute arguments must be compile-time constants, so these are const fields rather
		/// than static readonly ones; static readonly values could not be passed as Justification.
		/// </summary>
		public const string ActionsInstantiatedUsingReflection = "Actions are instantiated using Reflection.";
		public const string AdvancedNamingRules = "This item does not require advancing naming rules.";
		public const string AvoidUncalledPrivateCode = "We use this field from XAML as Binding source.";
		public const string CollectionPropertiesShouldBeReadOnly = "We use the property for binding in XAML. So, it can not be read-only";
		public const string ConstructorIsNotIntendedToUse = "This constructor is not intended to use";
		public const string CorrectName = "This item has good, reasonable name.";
		/// <summary>
		/// Text fits members that create a disposable object and hand it to a collection, which
		/// then owns it.
		/// </summary>
		public const string DisposeObjectsBeforeLosingScope = "We can't dispose it. The item will be added to collection.";
		public const string DoesNotRequireDocumentation = "This item does not require documentation. It is already self-described.";
		public const string DoNotCatchGeneralExceptionTypes = "We rethrow all exceptions to our exception helper class.";
		public const string DoNotExposeGenericList = "Now it is hard to do it without generic list.";
		public const string DoNotPassBaseClass = "Do not pass base class to prevent unexpected usage of this method.";
		public const string DoNotPassLiteralsAsLocalizedParameters = "Code will be hard to read if we not suppress it.";
		public const string FieldForDependencyProperty = "This is a field for WPF Dependency Property. It is allows to get and set WPF property from code behind.";
		public const string GarbageCollectorSuppressFinalize = "We suppress this object because we can't inherit class of this object";
		public const string InterfaceIsImplementedInBaseClass = "Interface is implemented by base class";
		public const string InterfaceMethodsShouldBeCallableByChildTypes = "We purposely hidden its realization.";
		public const string KeepReferenceToSuppressObjectFinalizing = "Keep reference to suppress object finalizing.";
		/// <summary>
		/// Pairs with the collection case above: here the caller takes ownership of the returned
		/// disposable and disposes it.
		/// </summary>
		public const string ReturnDisposableObject = "The method returns IDisposable object and it will be disposed in caller.";
		public const string SingletonClass = "The class uses singleton pattern.";
		public const string StaticConstructorUsesFunctionCalls = "Static constructor uses function calls";
		public const string StringAsUri = "Use string as Uri";
		/// <summary>
		/// Cited where comparisons must stay culture-aware rather than ordinal.
		/// </summary>
		public const string UseOrdinalStringComparison = "This item should not be compared with OrdinalCulture. It must consider some culture.";
		#endregion
	}
}
