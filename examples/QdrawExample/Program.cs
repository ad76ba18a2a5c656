/*
 * Opens a Windows Forms window and, once it is shown, attaches a Qdraw C3dControl to the panel
 * filling it. It builds a mesh model and two geometries through the wrappers, printing each call's
 * result to the console. It then shows one geometry in the control, disposes that geometry and
 * starts a timer that closes the window.
 */
using System;
using System.Windows.Forms;
using Qdraw;

namespace QdrawExample
{
	// A window whose panel hosts a C3dControl, showing a model built with the wrappers; it closes by itself.
	public static class Program
	{
		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the thread that runs its message
		/// loop.
		/// </summary>
		[STAThread]
		public static void Main()
		{
			var form = new Form { Text = "Qdraw example", Width = 480, Height = 360 };
			var panel = new Panel { Dock = DockStyle.Fill };
			form.Controls.Add(panel);
			// The work runs in Shown rather than before Application.Run, so the panel's window
			// already exists on screen when its handle is passed to the control.
			form.Shown += (sender, e) =>
			{
				var control = new C3dControl(panel.Handle, 4);

				var model = new C3dGmodel();
				Console.WriteLine("addColorMesh(4, 6): {0}", model.addColorMesh(4, 6, 50));
				Console.WriteLine("addTransparency(20): {0}", model.addTransparency(20));
				Console.WriteLine("addShininess(60): {0}", model.addShininess(60));
				Console.WriteLine("model nodes: {0}", model.nmbOfNodes());

				var geometry = new C3dGeometry();
				var materials = new C3dGeometry();
				Console.WriteLine("hasQmodel before: {0}", geometry.hasQmodel());
				Console.WriteLine("initPen(solid): {0}", geometry.initPen(0, penStyle.solid, 1, true, 0, 0, 0));
				Console.WriteLine("initPen(dash): {0}", geometry.initPen((penNmb)1, penStyle.dash, 2, true, 255, 0, 0));
				Console.WriteLine("appendMaterialsAndPicture: {0}", geometry.appendMaterialsAndPicture(materials, model));
				Console.WriteLine("hasQmodel after: {0}", geometry.hasQmodel());

				var steel = new CQmdMaterialColor { id = 1, name = "steel" };
				steel.setColor(180, 180, 190, 70, 0);
				var glass = new CQmdMaterialColor { id = 2, name = "glass" };
				glass.setColor(200, 230, 255, 90, 60);
				Console.WriteLine("setQmodelMaterialColors: {0}", geometry.setQmodelMaterialColors(new[] { steel, glass }));
				Console.WriteLine("setTagText: {0}", geometry.setTagText("TITLE", "Air handling unit", true));
				Console.WriteLine("supported detail modes: {0}", geometry.getSuppportedDetailModes());
				Console.WriteLine("setDetailMode(1): {0}", geometry.setDetailMode((detailMode)1, (LODLevel)0, (targetPlatform)0));

				control.viewModel(geometry, true);
				control.zoom(0.8f);
				// Disposing right after viewModel and zoom, then asking hasQmodel, prints what the
				// wrapper reports for a disposed geometry.
				geometry.Dispose();
				Console.WriteLine("hasQmodel after Dispose: {0}", geometry.hasQmodel());

				// A Windows Forms timer ticks on the UI thread. Closing the only form after about
				// half a second ends Application.Run, and with it Main.
				var timer = new Timer { Interval = 500 };
				timer.Tick += (s, a) => form.Close();
				timer.Start();
			};
			Application.Run(form);
		}
	}
}
