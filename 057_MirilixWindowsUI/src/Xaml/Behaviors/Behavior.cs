using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Mirilix.Xaml.Behaviors
{
	/// <summary>
	/// A piece of behaviour that is attached to one element: it hooks the element's events in
	/// OnAttached and unhooks them in OnDetaching. It is a Freezable, so its own dependency
	/// properties can be bound.
	/// </summary>
	public abstract class Behavior : Animatable
	{
		private readonly Type _associatedType;
		private DependencyObject _associatedObject;

		internal Behavior(Type associatedType)
		{
			_associatedType = associatedType;
		}

		/// <summary>
		/// The element this behaviour is attached to; null while it is detached.
		/// </summary>
		protected DependencyObject AssociatedObject
		{
			get
			{
				ReadPreamble();
				return _associatedObject;
			}
		}

		/// <summary>
		/// The element type this behaviour can be attached to.
		/// </summary>
		protected Type AssociatedType
		{
			get
			{
				ReadPreamble();
				return _associatedType;
			}
		}

		/// <summary>
		/// Attaches this behaviour to the element. Attaching again to the same element does
		/// nothing; a behaviour is attached to one element at a time.
		/// </summary>
		public void Attach(DependencyObject dependencyObject)
		{
			if (dependencyObject == _associatedObject)
			{
				return;
			}

			if (_associatedObject != null)
			{
				throw new InvalidOperationException("The behavior is already attached to another element.");
			}

			if (dependencyObject != null && !_associatedType.IsInstanceOfType(dependencyObject))
			{
				throw new InvalidOperationException(
					$"The behavior {GetType().Name} can only be attached to a {_associatedType.Name}.");
			}

			WritePreamble();
			_associatedObject = dependencyObject;
			WritePostscript();
			OnAttached();
		}

		/// <summary>
		/// Detaches this behaviour from its element; OnDetaching runs while AssociatedObject is
		/// still set.
		/// </summary>
		public void Detach()
		{
			OnDetaching();
			WritePreamble();
			_associatedObject = null;
			WritePostscript();
		}

		/// <summary>
		/// Called after the behaviour is attached; AssociatedObject is set.
		/// </summary>
		protected virtual void OnAttached()
		{
		}

		/// <summary>
		/// Called before the behaviour is detached; AssociatedObject is still set.
		/// </summary>
		protected virtual void OnDetaching()
		{
		}

		protected override Freezable CreateInstanceCore()
		{
			return (Freezable)Activator.CreateInstance(GetType());
		}
	}

	/// <summary>
	/// A behaviour for elements of type T, with AssociatedObject typed as T.
	/// </summary>
	public abstract class Behavior<T> : Behavior where T : DependencyObject
	{
		protected Behavior() : base(typeof(T))
		{
		}

		protected new T AssociatedObject => (T)base.AssociatedObject;
	}
}
