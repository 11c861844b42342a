/*
 * Backs a dialog that lists certificates from a certificate store and lets the user pick one for
 * the parent setup view model. The list is filled in the constructor and resynchronized by the
 * Refresh command, which adds and removes entries instead of replacing the collection. OK copies
 * the selection to the parent and closes the window, and Cancel only closes it; both need Window
 * assigned first. Window, CertificateRepo and each command are set-once: assigning null, or
 * assigning when a value is present, throws.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Mirilix.Studio.Installer.CustomBA.Model;
using Mirilix.Studio.Installer.CustomBA.Views;

namespace Mirilix.Studio.Installer.CustomBA.ViewModels
{
    public class SelectCertificateViewModel : ViewModelObject
    {
        private readonly InstallSetupViewModel parent;

        private ICloseableWindow window;
        private X509CertificateRepository certificateRepo;
        private readonly ObservableCollection<X509Certificate2> certificates;
        private X509Certificate2 selectedCertificate;

        private Command refresh;
        private Command ok;
        private Command cancel;        

        public SelectCertificateViewModel(InstallSetupViewModel parent)
        {
            this.parent = parent;
            this.certificates = new ObservableCollection<X509Certificate2>();
            // Loading goes through the CertificateRepo getter, which creates the default
            // repository, so that field is filled when the constructor returns and its setter then
            // throws.
            this.LoadCertificates();
        }

        public ICloseableWindow Window
        {
            get
            {
                // Throws instead of returning null, so a close attempt with no window fails
                // immediately.
                if (this.window == null)
                {
                    throw new NullReferenceException();
                }

                return this.window;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                if (this.window != null)
                {
                    throw new InvalidOperationException();
                }
                
                this.window = value;                
            }
        }

        public X509CertificateRepository CertificateRepo
        {
            get
            {
                if (this.certificateRepo == null)
                {
                    this.certificateRepo = new X509CertificateRepository();
                }

                return this.certificateRepo;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                if (this.certificateRepo != null)
                {
                    throw new InvalidOperationException();
                }

                this.certificateRepo = value;
            }
        }

        public ObservableCollection<X509Certificate2> Certificates
        {
            get { return this.certificates; }
        }

        public X509Certificate2 SelectedCertificate
        {
            get { return this.selectedCertificate; }
            set
            {
                // Notifies only on a change, then tells the OK command to re-query CanExecute so
                // its enabled state follows the selection.
                if (this.selectedCertificate != value)
                {
                    this.selectedCertificate = value;
                    this.RaisePropertyChangedEvent("SelectedCertificate");
                    this.OK.RaiseCanExecuteChanged();
                }
            }
        }

        public Command Refresh
        {
            get
            {
                if (this.refresh == null)
                {
                    // Created on first read and always executable.
                    this.refresh = new Command(() => this.LoadCertificates(), () => true);
                }

                return this.refresh;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                if (this.refresh != null)
                {
                    throw new InvalidOperationException();
                }

                this.refresh = value;
            }
        }

        public void LoadCertificates()
        {
            IEnumerable<X509Certificate2> x509Certificates = this.CertificateRepo.GetCertificates();

            // Both sets use the repository's thumbprint comparer, which collapses duplicate
            // thumbprints within the current list and within the fresh snapshot.
            HashSet<X509Certificate2> ex = new HashSet<X509Certificate2>(this.Certificates, this.CertificateRepo);
            HashSet<X509Certificate2> x = new HashSet<X509Certificate2>(x509Certificates, this.CertificateRepo);
            
            // These LINQ Except calls compare with the default X509Certificate2 equality, not the
            // thumbprint comparer, and yield each element once; they are deferred but read only
            // the two set copies, so editing Certificates in the loops below does not disturb
            // them.
            IEnumerable<X509Certificate2> toRemove = ex.Except(x);
            IEnumerable<X509Certificate2> toAdd = x.Except(ex);
            
            // Items to remove come from the collection's own contents, so Remove finds those same
            // instances.
            foreach (X509Certificate2 certificate in toRemove)
            {
                this.Certificates.Remove(certificate);                
            }

            // New certificates are appended and kept entries hold their places, e.g. a store going
            // from {A,B} to {B,C} removes A and appends C.
            foreach (X509Certificate2 certificate in toAdd)
            {
                this.Certificates.Add(certificate);
            }
        }

        public Command OK
        {
            get
            {
                if (this.ok == null)
                {
                    // CanExecute follows SelectedCertificate, whose setter raises
                    // CanExecuteChanged on this command.
                    this.ok = new Command(() => this.InvokeOK(), () => this.CanInvokeOK());
                }

                return this.ok;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                if (this.ok != null)
                {
                    throw new InvalidOperationException();
                }

                this.ok = value;
            }
        }

        public Command Cancel
        {
            get
            {
                if (this.cancel == null)
                {
                    this.cancel = new Command(() => this.InvokeCancel(), () => this.CanInvokeCancel());
                }

                return this.cancel;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                if (this.cancel != null)
                {
                    throw new InvalidOperationException();
                }

                this.cancel = value;
            }
        }

        private void InvokeOK()
        {
            // Hands the choice to the parent before closing; the Window getter throws if no window
            // was assigned.
            this.parent.SelectedCertificate = this.SelectedCertificate;
            this.Window.CloseWindow();
        }

        private Boolean CanInvokeOK()
        {
            // OK stays disabled until a certificate is selected, including after the selection is
            // set back to null.
            return this.SelectedCertificate != null;
        }

        private void InvokeCancel()
        {
            // Leaves the parent's selection untouched.
            this.Window.CloseWindow();
        }

        private Boolean CanInvokeCancel()
        {
            return true;
        }        
    }
}
