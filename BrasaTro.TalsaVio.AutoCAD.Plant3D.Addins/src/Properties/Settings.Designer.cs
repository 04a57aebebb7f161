#pragma warning disable 1591

using Handlers;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Properties {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        private static Settings defaultInstance= ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {

                try {
                return defaultInstance;

                } catch (System.Exception ex) {

                    ErrorHandler.RecordException(ex);

                    throw;

                }
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AlwaysConfirm")]
        public global::BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Confirm.ExplodeArrayEnum ExplodeArrays {
            get {

                try {
                return ((global::BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Confirm.ExplodeArrayEnum)(this["ExplodeArrays"]));

                } catch (System.Exception ex) {

                    ErrorHandler.RecordException(ex, this);

                    throw;

                }
            }
            set {

                try {
                this["ExplodeArrays"] = value;

                } catch (System.Exception ex) {

                    ErrorHandler.RecordException(ex, this, value);

                    throw;

                }
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3D Piping")]
        public string WorkspacePiping {
            get {

                try {
                return ((string)(this["WorkspacePiping"]));

                } catch (System.Exception ex) {

                    ErrorHandler.RecordException(ex, this);

                    throw;

                }
            }
            set {

                try {
                this["WorkspacePiping"] = value;

                } catch (System.Exception ex) {

                    ErrorHandler.RecordException(ex, this, value);

                    throw;

                }
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("P&ID PIP")]
        public string WorkspacePID {
            get {

                try {
                return ((string)(this["WorkspacePID"]));

                } catch (System.Exception ex) {

                    ErrorHandler.RecordException(ex, this);

                    throw;

                }
            }
            set {

                try {
                this["WorkspacePID"] = value;

                } catch (System.Exception ex) {

                    ErrorHandler.RecordException(ex, this, value);

                    throw;

                }
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Drafting & Annotation")]
        public string WorkspaceOrtho {
            get {

                try {
                return ((string)(this["WorkspaceOrtho"]));

                } catch (System.Exception ex) {

                    ErrorHandler.RecordException(ex, this);

                    throw;

                }
            }
            set {

                try {
                this["WorkspaceOrtho"] = value;

                } catch (System.Exception ex) {

                    ErrorHandler.RecordException(ex, this, value);

                    throw;

                }
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Drafting & Annotation")]
        public string WorkspaceISO {
            get {

                try {
                return ((string)(this["WorkspaceISO"]));

                } catch (System.Exception ex) {

                    ErrorHandler.RecordException(ex, this);

                    throw;

                }
            }
            set {

                try {
                this["WorkspaceISO"] = value;

                } catch (System.Exception ex) {

                    ErrorHandler.RecordException(ex, this, value);

                    throw;

                }
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Security.SecureString Password {
            get {

                try {
                return ((global::System.Security.SecureString)(this["Password"]));

                } catch (System.Exception ex) {

                    ErrorHandler.RecordException(ex, this);

                    throw;

                }
            }
            set {

                try {
                this["Password"] = value;

                } catch (System.Exception ex) {

                    ErrorHandler.RecordException(ex, this, value);

                    throw;

                }
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UserID {
            get {

                try {
                return ((string)(this["UserID"]));

                } catch (System.Exception ex) {

                    ErrorHandler.RecordException(ex, this);

                    throw;

                }
            }
            set {

                try {
                this["UserID"] = value;

                } catch (System.Exception ex) {

                    ErrorHandler.RecordException(ex, this, value);

                    throw;

                }
            }
        }

        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e) {

            try {
            } catch (System.Exception ex) {

                ErrorHandler.RecordException(ex, this, sender, e);

                throw;

            }
        }

        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e) {

            try {
            } catch (System.Exception ex) {

                ErrorHandler.RecordException(ex, this, sender, e);

                throw;

            }
        }
    }
}

#pragma warning restore 1591
