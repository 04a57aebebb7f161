/*
 * A WPF About window that shows license details by reading a static licensing class through
 * read-only properties, suitable as binding sources for its XAML. Most of these properties wrap
 * the licensing call in a try/catch and return an empty string or a default visibility when it
 * throws, so the window can still open. Two events can be subscribed to with lock-free add and
 * remove accessors; the private relay handlers re-raise them with this window as the sender.
 * InitializeComponent loads the XAML once, and the loader calls IComponentConnector.Connect for
 * each named element to fill the fields and attach the button click handlers.
 */
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Events;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Properties;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using InitializeLicense = Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup.Windows.About
{
	public class CMSAPlant3DNW_About : Window, IComponentConnector
	{
		/// <summary>
		/// Backing delegate for OnLicenseKeyLoaded; null while nothing is subscribed.
		/// </summary>
		private WizardEventHandler licenseKeyLoaded;

		/// <summary>
		/// Backing delegate for OnLicenseKeyRequested; null while nothing is subscribed.
		/// </summary>
		private WizardEventHandler licenseKeyRequested;

		private string version;

		internal CMSAPlant3DNW_About wnAbout;

		internal Image imgCMSAp3DNW;

		internal Label label1;

		internal Label lbVersion;

		internal Label label2;

		internal Label label3;

		internal Label label4;

		internal Label label5;

		internal Label label6;

		internal Label label7;

		internal Label label8;

		internal Label label9;

		internal Label label10;

		internal Label label11;

		internal Xceed.Wpf.Toolkit.RichTextBox richTextBox1;

		internal Button btRegister;

		internal Button btClose;

		/// <summary>
		/// Set by InitializeComponent so that a second call does not load the XAML again.
		/// </summary>
		private bool _contentLoaded;

		public CMSAPlant3DNW_About()
		{
			this.InitializeComponent();
		}

		public event WizardEventHandler OnLicenseKeyLoaded
		{
			add
			{
				// Lock-free subscribe: build the combined delegate from a snapshot and store it
				// only if the field still holds that snapshot; if another thread changed it in
				// between, CompareExchange returns the newer value and the loop retries with it.
				WizardEventHandler wizardEventHandler = this.licenseKeyLoaded;
				WizardEventHandler wizardEventHandler2;
				do
				{
					wizardEventHandler2 = wizardEventHandler;
					WizardEventHandler value2 = (WizardEventHandler)Delegate.Combine(wizardEventHandler2, value);
					wizardEventHandler = Interlocked.CompareExchange<WizardEventHandler>(ref this.licenseKeyLoaded, value2, wizardEventHandler2);
				}
				while (wizardEventHandler != wizardEventHandler2);
			}
			remove
			{
				// Same retry loop as add, but with Delegate.Remove; removing the last handler
				// leaves the field null.
				WizardEventHandler wizardEventHandler = this.licenseKeyLoaded;
				WizardEventHandler wizardEventHandler2;
				do
				{
					wizardEventHandler2 = wizardEventHandler;
					WizardEventHandler value2 = (WizardEventHandler)Delegate.Remove(wizardEventHandler2, value);
					wizardEventHandler = Interlocked.CompareExchange<WizardEventHandler>(ref this.licenseKeyLoaded, value2, wizardEventHandler2);
				}
				while (wizardEventHandler != wizardEventHandler2);
			}
		}

		public event WizardEventHandler OnLicenseKeyRequested
		{
			add
			{
				// Same compare-and-retry pattern as OnLicenseKeyLoaded, applied to the
				// requested-key delegate.
				WizardEventHandler wizardEventHandler = this.licenseKeyRequested;
				WizardEventHandler wizardEventHandler2;
				do
				{
					wizardEventHandler2 = wizardEventHandler;
					WizardEventHandler value2 = (WizardEventHandler)Delegate.Combine(wizardEventHandler2, value);
					wizardEventHandler = Interlocked.CompareExchange<WizardEventHandler>(ref this.licenseKeyRequested, value2, wizardEventHandler2);
				}
				while (wizardEventHandler != wizardEventHandler2);
			}
			remove
			{
				WizardEventHandler wizardEventHandler = this.licenseKeyRequested;
				WizardEventHandler wizardEventHandler2;
				do
				{
					wizardEventHandler2 = wizardEventHandler;
					WizardEventHandler value2 = (WizardEventHandler)Delegate.Remove(wizardEventHandler2, value);
					wizardEventHandler = Interlocked.CompareExchange<WizardEventHandler>(ref this.licenseKeyRequested, value2, wizardEventHandler2);
				}
				while (wizardEventHandler != wizardEventHandler2);
			}
		}

		public string Version
		{
			get
			{
				return this.version;
			}
			set
			{
				this.version = value;
			}
		}

		public string CompanyName
		{
			get
			{
				string result;
				try
				{
                    // Any failure, such as a missing "Company Name" entry or a null value, is
                    // caught and yields an empty string.
                    result = InitializeLicense.UserData["Company Name"].ToString();
				}
				catch
				{
					result = string.Empty;
				}
				return result;
			}
		}

		public string LicenseType
		{
			get
			{
				string result;
				try
				{
                    // The returned text is compared literally by LicenseUsageValue, so both
                    // strings must be kept in sync with that check.
                    result = (InitializeLicense.IsEvaluationLicense ? "Evaluation License":"Commercial License");
				}
				catch
				{
					result = string.Empty;
				}
				return result;
			}
		}

		public Visibility LicenseCountVisibility
		{
			get
			{
				Visibility result;
				try
				{
                    // A floating license hides the count, and a failed query shows it; for
                    // example, a throwing IsFloatingLicense gives Visible.
                    result = (InitializeLicense.IsFloatingLicense ?
                              Visibility.Hidden : Visibility.Visible);
				}
				catch
				{
					result = Visibility.Visible;
				}
				return result;
			}
		}

		public string LicenseUsageValue
		{
			get
			{
				string result;
				try
				{
					// LicenseType turns an exception into an empty string, so a failed evaluation
					// check falls through to the floating-license check instead of aborting.
					if (this.LicenseType == "Evaluation License")
					{
                        result = InitializeLicense.EvaluationLicenseMessage;
					}
                    else if (InitializeLicense.IsFloatingLicense)
					{
                        result = InitializeLicense.FloatingLicenseMessage;
					}
					else
					{
						result = string.Empty;
					}
				}
				catch
				{
					result = string.Empty;
				}
				return result;
			}
		}

		public string LicenseServerLabel
		{
			get
			{
				return "License Server";
			}
		}

		public string LicenseServer
		{
			get
			{
				string result;
				try
				{
                    result = InitializeLicense.LicenseServer;
				}
				catch
				{
					result = string.Empty;
				}
				return result;
			}
		}

		public string ELUA
		{
			get
			{
				// The resource text marks line breaks with "<br/>", which are turned into platform
				// newlines for plain-text display; for example, "A<br/>B" becomes two lines.
				return BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Properties.Resources.ELUA.Replace("<br/>", Environment.NewLine);
			}
		}

		/// <summary>
		/// Converts a System.Drawing bitmap into a WPF BitmapImage by encoding it as PNG into a
		/// memory stream and using that stream as the image source; any failure returns an empty
		/// BitmapImage instead of throwing.
		/// </summary>
		internal BitmapImage LoadImage(System.Drawing.Bitmap _ImageToload)
		{
			MemoryStream memoryStream = null;
			BitmapImage result;
			try
			{
				// The stream is not disposed here because the BitmapImage keeps it as its
				// StreamSource.
				memoryStream = new MemoryStream();
				_ImageToload.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
				BitmapImage bitmapImage = new BitmapImage();
				bitmapImage.BeginInit();
				bitmapImage.StreamSource = memoryStream;
				bitmapImage.EndInit();
				result = bitmapImage;
			}
			catch
			{
				result = new BitmapImage();
			}
			return result;
		}

		private void btClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void btRegister_Click(object sender, RoutedEventArgs e)
		{
		}

		private void _SetupWizard_OnLicenseKeyRequested(object sender, WizardEventsArguments EventArgs)
		{
			// Raises OnLicenseKeyRequested with this window as the sender, passing the received
			// arguments through unchanged; nothing is raised when there are no subscribers.
			if (this.licenseKeyRequested != null)
			{
                WizardEventsArguments eventArgs = EventArgs;
				this.licenseKeyRequested(this, eventArgs);
			}
		}

		private void _SetupWizard_OnLicenseKeyLoaded(object sender, WizardEventsArguments EventArgs)
		{
			// Raises OnLicenseKeyLoaded with this window as the sender, passing the received
			// arguments through unchanged; nothing is raised when there are no subscribers.
			if (this.licenseKeyLoaded != null)
			{
                WizardEventsArguments eventArgs = EventArgs;
				this.licenseKeyLoaded(this, eventArgs);
			}
		}

		[DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (this._contentLoaded)
			{
				return;
			}
			this._contentLoaded = true;
			Uri resourceLocator = new Uri("/CMSAcadP3dNW;component/plant3d/windows/setup/windows/about/cmsaplant3dnw_a" +
			                              "bout.xaml", UriKind.Relative);
			Application.LoadComponent(this, resourceLocator);
		}

		[DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0"), EditorBrowsable(EditorBrowsableState.Never)]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			// The connection ids follow the order of the named elements in the XAML, so adding or
			// reordering elements there changes which id maps to which field.
			switch (connectionId)
			{
			case 1:
				this.wnAbout = (CMSAPlant3DNW_About)target;
				return;
			case 2:
				this.imgCMSAp3DNW = (Image)target;
				return;
			case 3:
				this.label1 = (Label)target;
				return;
			case 4:
				this.lbVersion = (Label)target;
				return;
			case 5:
				this.label2 = (Label)target;
				return;
			case 6:
				this.label3 = (Label)target;
				return;
			case 7:
				this.label4 = (Label)target;
				return;
			case 8:
				this.label5 = (Label)target;
				return;
			case 9:
				this.label6 = (Label)target;
				return;
			case 10:
				this.label7 = (Label)target;
				return;
			case 11:
				this.label8 = (Label)target;
				return;
			case 12:
				this.label9 = (Label)target;
				return;
			case 13:
				this.label10 = (Label)target;
				return;
			case 14:
				this.label11 = (Label)target;
				return;
			case 15:
				this.richTextBox1 = (Xceed.Wpf.Toolkit.RichTextBox)target;
				return;
			case 16:
				this.btRegister = (Button)target;
				// Ids 16 and 17 also attach the click handlers, so the buttons respond only after
				// the XAML load has run Connect.
				this.btRegister.Click += this.btRegister_Click;
				return;
			case 17:
				this.btClose = (Button)target;
				this.btClose.Click += this.btClose_Click;
				return;
			default:
				// An unknown id only marks the content as loaded and assigns nothing.
				this._contentLoaded = true;
				return;
			}
		}
	}
}
