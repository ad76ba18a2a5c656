/*
 * Exercises the Qdraw wrappers C3dControl, C3dGeometry and C3dGmodel against UnsafeNativeMethods,
 * which keeps a NativeObject per native handle. Each object records calls as Values entries,
 * counters read through Number, and a node count. Tests create wrappers, call them and read the
 * recorded state back, by window handle for controls or by native pointer for geometries and
 * models. Fresh window handles from a shared counter keep the lookup by window unambiguous, and
 * the null and disposed cases check that the wrappers become no-ops.
 */
using System;
using System.Linq;
using Qdraw;
using Xunit;

namespace ProgramTests.Qdraw
{
	public unsafe class QdrawTests
	{
		/// <summary>
		/// Each control takes the next handle, so no two native objects share a window and
		/// ControlOn's Single finds exactly one. The counter is never reset, which relies on the
		/// tests running one at a time.
		/// </summary>
		private static int nextWindow = 0x1000;

		// the protected pen, picture reset and view point calls are the subclasses' own
		private sealed class TestControl : C3dControl
		{
			public TestControl(IntPtr hwnd) : base(hwnd) { }

			public void InitPen(short nmb, int style, int width, uint rgb) { initPen(nmb, style, width, rgb); }

			public void ResetPic() { resetPic(); }

			public void SetViewPoint(double x, double y, double z) { setViewPoint(x, y, z); }
		}

		/// <summary>
		/// Single throws if no object, or more than one, has this window, so a test fails early
		/// when a control didn't register its handle.
		/// </summary>
		private static NativeObject ControlOn(IntPtr hwnd)
		{
			return UnsafeNativeMethods.Objects.Values.Single(o => o.Window == hwnd);
		}

		/// <summary>
		/// Looks up the geometry's native object by the pointer that nativeGeom returns.
		/// </summary>
		private static NativeObject Of(C3dGeometry geometry)
		{
			return UnsafeNativeMethods.Of(geometry.nativeGeom());
		}

		/// <summary>
		/// Gives a geometry that has a picture. The model gets one 3 by 4 colour mesh, counted as
		/// 12 nodes, and materials and picture are appended from an empty geometry plus that model.
		/// The model is handed out so tests can dispose it.
		/// </summary>
		private static C3dGeometry GeometryWithPicture(out C3dGmodel model)
		{
			model = new C3dGmodel();
			model.addColorMesh(3, 4, 50);
			var geometry = new C3dGeometry();
			Assert.True(geometry.appendMaterialsAndPicture(new C3dGeometry(), model));
			return geometry;
		}

		[Fact]
		public void ControlSetsUpAndChangesTheView()
		{
			var hwnd = new IntPtr(nextWindow++);
			// The second constructor argument shows up as multisampling; the other values asserted
			// below are what the control sets on creation.
			var control = new C3dControl(hwnd, 8);
			var state = ControlOn(hwnd);

			Assert.Equal("0", state.Values["grid"]);
			Assert.Equal("1", state.Values["text3D"]);
			Assert.Equal("32512,0", state.Values["cursor"]);
			Assert.Equal(131139, state.Number("functions"));
			Assert.Equal("50,180,230", state.Values["facepicbkg"]);
			Assert.Equal("2", state.Values["dragallowedmode"]);
			Assert.Equal("15", state.Values["facepicmousemode"]);
			Assert.Equal("8", state.Values["multisampling"]);
			Assert.Equal("1", state.Values["picmode"]);

			control.setEdgepicMode();
			Assert.Equal("0", state.Values["picmode"]);
			control.setRenderedMode();
			Assert.Equal("1", state.Values["picmode"]);
			control.setRenderedBkgColor(1, 2, 3);
			Assert.Equal("1,2,3", state.Values["facepicbkg"]);
			// Both disables take their bits off, and 131139 - 131072 - 64 leaves 3. Enabling
			// rotate and perspective puts them back and enabling text adds 65536, which disabling
			// text removes again.
			control.disableLeftBtnRotate();
			control.disablePerspectiveInRenderedMode();
			Assert.Equal(131139 - 131072 - 64, state.Number("functions"));
			control.enableLeftBtnRotate();
			control.enableTextInRenderedMode();
			control.enablePerspectiveInRenderedMode();
			Assert.Equal(131139 | 65536, state.Number("functions"));
			control.disableTextInRenderedMode();
			Assert.Equal(131139, state.Number("functions"));
			// wndProc returns 1 and records the message only for the control's own window; a
			// handle with no object gives 0.
			Assert.Equal(1, control.wndProc(hwnd, 15, IntPtr.Zero, IntPtr.Zero));
			Assert.Equal("15", state.Values["message"]);
			Assert.Equal(0, control.wndProc(new IntPtr(nextWindow++), 15, IntPtr.Zero, IntPtr.Zero));

			C3dGmodel model;
			// Viewing the picture adds its 12 nodes and reset clears them; the viewModel and reset
			// calls account for the two redraws.
			control.viewModel(GeometryWithPicture(out model), false);
			Assert.Equal(12, state.Nodes);
			control.reset();
			Assert.Equal(0, state.Nodes);
			Assert.Equal(2, state.Number("redraws"));
		}

		[Fact]
		public void ControlZoomsOutOnlyWhenTheRatioIsNotOne()
		{
			var hwnd = new IntPtr(nextWindow++);
			var control = new C3dControl(hwnd);
			var state = ControlOn(hwnd);

			// A ratio of 1.01 counts as one, so only zoom extents runs. A ratio of 0.5 runs zoom
			// extents again and then zooms out by 0.5.
			control.zoom(1.01f);
			Assert.Equal(1, state.Number("zoomextents"));
			Assert.False(state.Values.ContainsKey("zoomminus"));

			control.zoom(0.5f);
			Assert.Equal(2, state.Number("zoomextents"));
			Assert.Equal("0.5", state.Values["zoomminus"]);
		}

		[Fact]
		public void ViewModelZoomsAndRedrawsOnlyWhenAsked()
		{
			var hwnd = new IntPtr(nextWindow++);
			var control = new C3dControl(hwnd);
			var state = ControlOn(hwnd);
			C3dGmodel model;
			var geometry = GeometryWithPicture(out model);

			// The second argument asks for zoom extents and the third for a redraw, so with both
			// false only the picture is set. Viewing the same geometry again adds its 12 nodes a
			// second time, 24 in all.
			control.viewModel(geometry, false, false);
			Assert.Equal(1, state.Number("pictures"));
			Assert.Equal(0, state.Number("zoomextents"));
			Assert.Equal(0, state.Number("redraws"));

			control.viewModel(geometry, true);
			Assert.Equal(2, state.Number("pictures"));
			Assert.Equal(1, state.Number("zoomextents"));
			Assert.Equal(1, state.Number("redraws"));
			Assert.Equal(24, state.Nodes);
		}

		[Fact]
		public void InitPenSplitsTheRgbValueAndNegatesTheWidth()
		{
			var hwnd = new IntPtr(nextWindow++);
			var control = new TestControl(hwnd);
			var state = ControlOn(hwnd);

			// The value 0x00FF8040 splits low byte first into 64,128,255, and width 2 is stored as
			// -2 after the style of 1.
			control.InitPen(3, 1, 2, 0x00FF8040);
			control.SetViewPoint(1, 2, 3);

			Assert.Equal("1,-2,64,128,255", state.Values["pen3"]);
			Assert.Equal("1,2,3", state.Values["vpoint"]);
		}

		[Fact]
		public void WrappersDoNothingOnANullOrDisposedObject()
		{
			// A zero window has no native object, so these calls must return without effect or
			// exception.
			var control = new TestControl(IntPtr.Zero);
			control.setRenderedMode();
			control.zoom(0.5f);
			control.redraw();
			control.reset();
			control.ResetPic();
			control.InitPen(1, 0, 1, 0);
			control.viewModel(new C3dGeometry(), true);

			C3dGmodel model;
			var geometry = GeometryWithPicture(out model);
			var materials = new C3dGeometry();
			// After Dispose every query gives false or 0, and the void calls do nothing.
			geometry.Dispose();
			model.Dispose();

			Assert.Equal(0, model.nmbOfNodes());
			Assert.False(model.addColorMesh(2, 2, 0));
			Assert.False(model.scale(1, 1, 1));
			Assert.False(geometry.hasQmodel());
			Assert.False(geometry.initPen(0, penStyle.solid, 1, true, 0, 0, 0));
			Assert.False(geometry.setTagText("T", "x"));
			Assert.False(geometry.setQmodelMaterialColor(new CQmdMaterialColor()));
			Assert.False(geometry.calculatePictureModel());
			Assert.False(materials.appendMaterialsAndPicture(geometry, new C3dGmodel()));
			Assert.Equal(0, geometry.getSuppportedDetailModes());
			geometry.setViewAngle(1, 2);
			geometry.reset();
		}

		[Fact]
		public void GeometryKeepsItsSettingsAndQmodel()
		{
			var geometry = new C3dGeometry();
			// state is the live record, so later asserts see the effect of each call.
			var state = Of(geometry);
			Assert.False(geometry.hasQmodel());
			Assert.Equal(0, geometry.getSuppportedDetailModes());
			Assert.False(geometry.setDetailMode(0, 0, 0));

			geometry.setViewMode((viewMode)2);
			geometry.useOriginalPictureOrigin();
			geometry.enableTextVisibilityInRenderedMode(true);
			geometry.enableTextVisibilityInRenderedMode(false);
			Assert.True(geometry.initPen((penNmb)1, penStyle.dash, 2, true, 10, 20, 30));
			geometry.setDimtextHeight(12, true);
			geometry.setDimlineArrowLength(2.5f, false);
			geometry.setDimtextColor(1, 2, 3);
			geometry.setCalculationResolution((calculationResolution)1);
			geometry.setWireframeBkgColor(0, 0, 0);
			geometry.setRenderBkgColor(9, 9, 9);
			geometry.setViewAngle(30, 10);
			// Rotations add to the set angles: 30 + 15 gives 45 horizontally, and 10 - 5 gives 5
			// vertically.
			geometry.rotateViewAngleHorizontal(15);
			geometry.rotateViewAngleVertical(-5);
			geometry.zoom(2);
			geometry.setZoomPlusPoint(10, 20, 1.5f);
			Assert.Equal("2,True", state.Values["viewmode"]);
			Assert.Equal(1, state.Number("drawoptions"));
			Assert.Equal("1,2,True,10,20,30", state.Values["pen1"]);
			Assert.Equal("12,True", state.Values["dimtextheight"]);
			Assert.Equal(45, state.Number("horizontal"));
			Assert.Equal(5, state.Number("vertical"));
			Assert.Equal("10,20,1.5", state.Values["zoompoint"]);

			// These three calls undo what was set above. The pen and dimension-text overrides are
			// removed and the horizontal angle returns to 0.
			geometry.usePenDefinitionsByQmodel();
			geometry.useAllDimtextSettingsByQmodel();
			geometry.setDefaultViewDirection();
			Assert.False(state.Values.ContainsKey("pen1"));
			Assert.False(state.Values.ContainsKey("dimtextheight") || state.Values.ContainsKey("arrowlength") || state.Values.ContainsKey("dimtextcolor"));
			Assert.Equal(0, state.Number("horizontal"));

			C3dGmodel model;
			var withPicture = GeometryWithPicture(out model);
			// Taking the picture from another geometry gives this one a Qmodel, after which the
			// detail-mode and Qmodel calls succeed.
			Assert.True(geometry.appendAndScalePicFrom(ref withPicture, 1, 2));
			Assert.True(geometry.hasQmodel());
			Assert.Equal(7, geometry.getSuppportedDetailModes());
			Assert.True(geometry.setDetailMode((detailMode)2, (LODLevel)1, (targetPlatform)0));
			Assert.True(geometry.setRFADrawingEmulation(true));
			Assert.True(geometry.connectObjToDsgPlane(4, 7));
			// A second disconnect of the same pair fails because the connection is already gone.
			Assert.True(geometry.disconnectObjFromDsgPlane(4, 7));
			Assert.False(geometry.disconnectObjFromDsgPlane(4, 7));

			// Without the third argument the tag is stored but no calculation runs; passing true
			// adds one Qmodel calculation.
			Assert.True(geometry.setTagText("TITLE", "Coil"));
			Assert.Equal("Coil", state.Values["tag.TITLE"]);
			Assert.Equal(0, state.Number("qmodelcalculations"));
			Assert.True(geometry.setTagText("TITLE", "Fan", true));
			Assert.Equal(1, state.Number("qmodelcalculations"));
			Assert.True(geometry.calculatePictureModel());

			// reset drops the Qmodel.
			geometry.reset();
			Assert.False(geometry.hasQmodel());
		}

		[Fact]
		public void MaterialColorsReportFalseWhenAnyMaterialFails()
		{
			C3dGmodel model;
			var geometry = GeometryWithPicture(out model);
			// The setColor values are stored under the material's id as rgb 255,0,0, shine 40 and
			// transparency 10. Id -1 is rejected.
			var red = new CQmdMaterialColor { id = 1 };
			red.setColor(255, 0, 0, 40, 10);
			var invalid = new CQmdMaterialColor { id = -1 };

			Assert.True(geometry.setQmodelMaterialColor(red));
			Assert.Equal("255,0,0", Of(geometry).Values["material1.rgb"]);
			Assert.Equal("40", Of(geometry).Values["material1.shine"]);
			Assert.Equal("10", Of(geometry).Values["material1.transp"]);
			// The list call fails when any one material fails, and a geometry without a picture
			// rejects the material outright.
			Assert.True(geometry.setQmodelMaterialColors(new[] { red }));
			Assert.False(geometry.setQmodelMaterialColors(new[] { red, invalid }));
			Assert.False(geometry.setQmodelMaterialColor(invalid));
			Assert.False(new C3dGeometry().setQmodelMaterialColor(red));
		}

		[Fact]
		public void ModelHoldsMaterialsAndMeshNodes()
		{
			var model = new C3dGmodel();
			var state = UnsafeNativeMethods.Of(model.nativeModel());

			// A mesh adds the product of its first two arguments in nodes, and a zero dimension is
			// rejected. Here 2 by 5 gives 10, and the 3 by 3 mesh of other adds 9, making 19 after
			// appending.
			Assert.True(model.addColorMesh(2, 5, 30));
			Assert.False(model.addColorMesh(0, 5, 30));
			Assert.True(model.addTransparency(25));
			Assert.True(model.addShininess(80));
			Assert.True(model.addMaterialProperty(materialProperty.qdrwMat_transparency, 0.1, 0.2, 0.3));
			Assert.True(model.scale(2, 2, 1));
			Assert.Equal("0.8,0,0", state.Values["property1"]);
			Assert.Equal("0.1,0.2,0.3", state.Values["property0"]);

			var other = new C3dGmodel();
			other.addColorMesh(3, 3, 0);
			Assert.True(model.appendModeldataFrom(other));
			// Appending from null fails and leaves the count unchanged.
			Assert.False(model.appendModeldataFrom(null));
			Assert.Equal(19, model.nmbOfNodes());

			model.reset();
			Assert.Equal(0, model.nmbOfNodes());
		}
	}
}
