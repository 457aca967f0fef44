using System;

#pragma warning disable 1591

namespace Elnenor.QuickCut.Properties {
	[Flags]
	public enum ImplicitUseKindFlags {
#pragma warning disable 1591
		Default                                      = Access | Assign | InstantiatedWithFixedConstructorSignature,
		Access                                       = 1,
		Assign                                       = 2,
		InstantiatedWithFixedConstructorSignature    = 4,
		/// <summary>
		/// Indicates that symbol is instantiated implicitly (e.g. IoC developers).
		/// Should be used with either <see cref="InstantiatedNoFixedConstructorSignature"/>
		/// or <see cref="InstantiatedWithFixedConstructorSignature"/>.
		/// </summary>
		InstantiatedNoFixedConstructorSignature      = 8,
#pragma warning restore 1591
	}

	/// <summary>
	/// Specifies what is considered to be used implicitly.
	/// </summary>
	[Flags]
	public enum ImplicitUseTargetFlags {
#pragma warning disable 1591
		Default                                      = Itself,
		Itself                                       = 1,
		Members                                      = 2,
		WithMembers                                  = Itself | Members,
#pragma warning restore 1591
	}

	/// <summary>
	/// Indicates that the value of the marked element could never be <c>null</c>.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Delegate | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
	public sealed class NotNullAttribute : Attribute { }

	/// <summary>
	/// Indicates that a parameter is a path to a file or a folder within a web project.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter)]
	public class PathReferenceAttribute : Attribute { }

	/// <summary>
	/// Indicates that the method raises <see cref="System.ComponentModel.INotifyPropertyChanged.PropertyChanged"/> with the name given in its string parameter.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute { }

} // end of root namespace

#pragma warning restore 1591
