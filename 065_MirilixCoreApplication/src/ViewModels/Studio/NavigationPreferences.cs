/*
 * Backs the Studio dashboard navigation bar's flags with boolean values in PDF.APreferences.Keg
 * and reads each one straight from the store. Each setter compares with the stored value first and
 * writes only on a change, so assigning the current value leaves the store untouched.
 */
using System;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio {
	using PDF = DradeZa;
	public class NavigationPreferences : INavigationPreferences {
		public bool IsAllCollapsed {
			get { return PDF.APreferences.Keg.StudioDashboardNavbarAllCollapsed; }
			set {
				if (value != PDF.APreferences.Keg.StudioDashboardNavbarAllCollapsed) {
					PDF.APreferences.Keg.StudioDashboardNavbarAllCollapsed = value;
				}
			}
		}

		/// <summary>
		/// IsAllCollapsed and IsAllExpanded are two separate stored flags, and nothing here stops
		/// both from being true at once.
		/// </summary>
		public bool IsAllExpanded {
			get { return PDF.APreferences.Keg.StudioDashboardAllExpanded; }
			set {
				if (value != PDF.APreferences.Keg.StudioDashboardAllExpanded) {
					PDF.APreferences.Keg.StudioDashboardAllExpanded = value;
				}
			}
		}

		public bool IsShowFilesEnabled {
			get { return PDF.APreferences.Keg.StudioDashboardNavbarShowFilesEnabled; }
			set {
				if (value != PDF.APreferences.Keg.StudioDashboardNavbarShowFilesEnabled) {
					PDF.APreferences.Keg.StudioDashboardNavbarShowFilesEnabled = value;
				}
			}
		}

		/// <summary>
		/// IsExpanded and IsSpanned are also stored separately, so setting one does not change the
		/// other.
		/// </summary>
		public bool IsExpanded {
			get { return PDF.APreferences.Keg.StudioDashboardNavbarExpanded; }
			set {
				if (value != PDF.APreferences.Keg.StudioDashboardNavbarExpanded) {
					PDF.APreferences.Keg.StudioDashboardNavbarExpanded = value;
				}
			}
		}

		public bool IsSpanned {
			get { return PDF.APreferences.Keg.StudioDashboardNavbarSpanned; }
			set {
				if (value != PDF.APreferences.Keg.StudioDashboardNavbarSpanned) {
					PDF.APreferences.Keg.StudioDashboardNavbarSpanned = value;
				}
			}
		}

		public double PendingPanelHeight
		{
			get => throw new NotImplementedException();
			set => throw new NotImplementedException();
		}

		public double Width
		{
			get => throw new NotImplementedException();
			set => throw new NotImplementedException();
		}
	}
}
