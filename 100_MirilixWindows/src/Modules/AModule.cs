/*
 * Abstract base for a pluggable module: subclasses must supply a name, validation, feature and
 * dock-tab registration, interaction registration and a display refresh, while the other hooks
 * default to doing nothing. The default Try methods return false and set their outputs to null or
 * false, so a caller can tell that the module offers no localized name, copy state or annotation
 * property panel.
 */
using Mirilix.Framework.User;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Tabs.PropertyPanels;
using Mirilix.Windows.Tools;
using System.Collections.Generic;
using AnnotationPropertyPanel = Mirilix.Redline.DockTabs.PropertyPanels.AnnotationPropertyPanel;

namespace Mirilix.Windows.Modules
{
	public abstract class AModule
	{
		public abstract string Name
		{
			get;
		}

		public virtual void Initialize()
		{
		}

		public abstract bool Validate();

		public virtual bool TryLookupLocalizedName(string pName, out string pLocalizedName)
		{
			pLocalizedName = null;
			return false;
		}

		public abstract void RegisterFeatures(FeatureManager pFeatureManager);

		public abstract void RegisterDockTabs(DockTabs dockTabs);

		public virtual void LoadDefaultToolbars(Dictionary<string, Toolbar> pToolbarMap, Dictionary<string, AToolbarItem> pItems)
		{
		}

		public abstract void RegisterInteractions();

		/// <summary>
		/// Returning null here means the module maps no interaction mode to the annotation type
		/// pType.
		/// </summary>
		public virtual string LookupInteractionModeFromAnnotation(string pType)
		{
			return null;
		}

		public abstract void RefreshDisplay();

		public virtual void RefreshDocument(Document pDocument)
		{
		}

		/// <summary>
		/// Returning false with all three flags false means this module gives no answer on copy,
		/// cut or delete state.
		/// </summary>
		public virtual bool TryCanCopyItem(out bool pCanCopy, out bool pCanCut, out bool pCanDelete)
		{
			pCanCopy = false;
			pCanCut = false;
			pCanDelete = false;
			return false;
		}

		public virtual bool Copy()
		{
			return false;
		}

		public virtual bool Paste()
		{
			return false;
		}

		public virtual void Delete()
		{
		}

		public virtual bool TryLoadAnnotationPropertyPanel(AnnotationTypeEnu pType, out AnnotationPropertyPanel pAnnotationPropertyPanel)
		{
			pAnnotationPropertyPanel = null;
			return false;
		}
	}
}
