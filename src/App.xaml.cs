/*
 * Boots the WPF program: Main creates the App, points its startup URI at Window1.xaml, then runs
 * it.
 */
using System;
using System.Windows;
namespace WPFRowDragDrop {

	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application {
	[System.Diagnostics.DebuggerNonUserCodeAttribute()]
	public void InitializeComponent() {
			this.StartupUri = new System.Uri("Window1.xaml", System.UriKind.Relative);
		}
        
        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.STAThreadAttribute()]
        public static void Main() {
            WPFRowDragDrop.App app = new WPFRowDragDrop.App();
            // Must come before Run, since Run opens the window named by StartupUri.
            app.InitializeComponent();
            app.Run();
        }
    }
}
