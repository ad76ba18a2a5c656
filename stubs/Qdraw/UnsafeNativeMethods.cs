// Stand-in for the native Qdraw renderer library (the maker's 3D drawing DLL, qd_* and qmdrw_* exports,
// and user32's LoadCursorW), which can't be had here. It renders nothing: each native object is memory
// from qmdrw_new (or qd_init_qd_ctrl) with a NativeObject that keeps what the wrappers set on it, and
// every query is answered from that state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Qdraw
{
	internal static unsafe class UnsafeNativeMethods
	{
		internal static readonly Dictionary<IntPtr, NativeObject> Objects = new Dictionary<IntPtr, NativeObject>();

		internal static NativeObject Of(void* p)
		{
			NativeObject o;
			Objects.TryGetValue((IntPtr)p, out o);
			return o;
		}

		// keeps a setting on a live object; false when the pointer is no live object
		private static bool Set(void* p, string name, params object[] values)
		{
			NativeObject o = Of(p);
			if (o == null)
				return false;
			o.Values[name] = string.Join(",", values);
			return true;
		}

		private static bool Add(void* p, string name, double value)
		{
			NativeObject o = Of(p);
			if (o == null)
				return false;
			o.Numbers[name] = o.Number(name) + value;
			return true;
		}

		private static bool Remove(void* p, string prefix)
		{
			NativeObject o = Of(p);
			if (o == null)
				return false;
			foreach (string key in o.Values.Keys.Where(k => k.StartsWith(prefix)).ToList())
				o.Values.Remove(key);
			return true;
		}

		private static void* Register(void* p, IntPtr window)
		{
			if (p != null)
				Objects[(IntPtr)p] = new NativeObject { Window = window };
			return p;
		}

		private static void SetFlags(void* p, string name, int flags, bool on)
		{
			NativeObject o = Of(p);
			if (o != null)
				o.Numbers[name] = on ? ((int)o.Number(name) | flags) : ((int)o.Number(name) & ~flags);
		}

		// memory
		internal static void* qmdrw_new(int size) { return (void*)Marshal.AllocHGlobal(size); }
		internal static void qmdrw_delete(void* p)
		{
			if (p == null)
				return;
			Objects.Remove((IntPtr)p);
			Marshal.FreeHGlobal((IntPtr)p);
		}

		// drawing control
		internal static qd_handle_type* qd_init_qd_ctrl(HWND__* hwnd, short* error)
		{
			if (hwnd == null)
				return null;
			return (qd_handle_type*)Register(qmdrw_new(IntPtr.Size), (IntPtr)hwnd);
		}
		/// <summary>
		/// The user32 LoadCursorW loads a cursor resource and returns its handle, or null when
		/// loading fails. This stub ignores the instance and returns the cursorName pointer itself
		/// as the handle, so the result is null only when that pointer is null.
		/// </summary>
		internal static HICON__* LoadCursorW(HINSTANCE__* instance, char* cursorName) { return (HICON__*)cursorName; }
		internal static void qd_grid_set_mode(qd_handle_type* p, int mode) { Set(p, "grid", mode); }
		internal static void qd_set_text3Dmode(qd_handle_type* p, int mode) { Set(p, "text3D", mode); }
		internal static void qd_cursor_set(qd_handle_type* p, HICON__* cursor, int flag) { Set(p, "cursor", (long)cursor, flag); }
		internal static void qd_enable_fnc(qd_handle_type* p, int fnc) { SetFlags(p, "functions", fnc, true); }
		internal static void qd_disable_fnc(qd_handle_type* p, int fnc) { SetFlags(p, "functions", fnc, false); }
		internal static void qd_facepicbkg_set(qd_handle_type* p, short r, short g, short b) { Set(p, "facepicbkg", r, g, b); }
		internal static void qd_dragallowedmode_set(qd_handle_type* p, int mode) { Set(p, "dragallowedmode", mode); }
		internal static void qd_facepicmousemode_set(qd_handle_type* p, int mode) { Set(p, "facepicmousemode", mode); }
		internal static void qd_set_max_multisampling_level(qd_handle_type* p, int level) { Set(p, "multisampling", level); }
		internal static void qd_picmode_set(qd_handle_type* p, int mode) { Set(p, "picmode", mode); }
		internal static void qd_obj_delete_all(qd_handle_type* p)
		{
			NativeObject o = Of(p);
			if (o != null)
			{
				o.Nodes = 0;
				o.Numbers.Remove("pictures");
			}
		}
		internal static void qd_invapic(qd_handle_type* p) { Add(p, "redraws", 1); }
		internal static void qd_zoom_extents(qd_handle_type* p) { Add(p, "zoomextents", 1); }
		internal static void qd_zoom_minus(qd_handle_type* p, double f) { Set(p, "zoomminus", f); }
		internal static void qd_create_pen(qd_handle_type* p, short nmb, int style, int width, byte r, byte g, byte b) { Set(p, "pen" + nmb, style, width, r, g, b); }
		internal static void qd_vpoint_set(qd_handle_type* p, double x, double y, double z) { Set(p, "vpoint", x, y, z); }
		// passes a window message to the controls drawing on that window: 1 when one took it, else 0
		internal static long qd_wndproc_func(HWND__* hwnd, uint msg, void* wp, void* lp)
		{
			long taken = 0;
			foreach (NativeObject o in Objects.Values.Where(c => c.Window == (IntPtr)hwnd))
			{
				o.Values["message"] = msg.ToString();
				taken = 1;
			}
			return taken;
		}
		// shows the picture of a geometry in a control
		internal static void qmdrw_drawPicture(CQ3dGeometry* pg, qd_handle_type* p)
		{
			NativeObject geometry = Of(pg), control = Of(p);
			if (geometry != null && control != null)
			{
				control.Nodes += geometry.Nodes;
				Add(p, "pictures", 1);
			}
		}

		// geometry and its Qmodel (a CQ3dGeometry* is also read as CQmodel*)
		internal static CQ3dGeometry* qmdrw_CQ3dGeometry(CQ3dGeometry* pg) { return (CQ3dGeometry*)Register(pg, IntPtr.Zero); }
		internal static void qmdrw_resetGeom(CQ3dGeometry* pg) { Of(pg)?.Reset(); }
		internal static void qmdrw_clear3dGeom(CQ3dGeometry* pg) { Of(pg)?.Reset(); }
		internal static void qmdrw_setViewMode(CQ3dGeometry* pg, short vm, bool redraw) { Set(pg, "viewmode", vm, redraw); }
		internal static void qmdrw_setDrawOptions(CQ3dGeometry* pg, int options) { SetFlags(pg, "drawoptions", options, true); }
		internal static void qmdrw_unsetDrawOptions(CQ3dGeometry* pg, int options) { SetFlags(pg, "drawoptions", options, false); }
		internal static void qmdrw_usePenDefinitionsByQmod(CQ3dGeometry* pg) { Remove(pg, "pen"); }
		internal static bool qmdrw_initPen(CQ3dGeometry* pg, short nmb, short style, short width, bool widthIsPixels, short r, short g, short b) { return Set(pg, "pen" + nmb, style, width, widthIsPixels, r, g, b); }
		internal static void qmdrw_useDimtextHeightByQmod(CQ3dGeometry* pg) { Remove(pg, "dimtextheight"); }
		internal static void qmdrw_useDimlineArrowLengthByQmod(CQ3dGeometry* pg) { Remove(pg, "arrowlength"); }
		internal static void qmdrw_useDimtextColorByQmod(CQ3dGeometry* pg) { Remove(pg, "dimtextcolor"); }
		internal static void qmdrw_setDimtextHeight(CQ3dGeometry* pg, short height, bool isPixels) { Set(pg, "dimtextheight", height, isPixels); }
		internal static void qmdrw_setDimlineArrowLength(CQ3dGeometry* pg, float length, bool isPixels) { Set(pg, "arrowlength", length, isPixels); }
		internal static void qmdrw_setDimtextColor(CQ3dGeometry* pg, short r, short g, short b) { Set(pg, "dimtextcolor", r, g, b); }
		internal static void qmdrw_setCalcResolution(CQ3dGeometry* pg, short cr) { Set(pg, "resolution", cr); }
		internal static void qmdrw_setWireframeBkgColor(CQ3dGeometry* pg, short r, short g, short b) { Set(pg, "wireframebkg", r, g, b); }
		internal static void qmdrw_setRenderBkgColor(CQ3dGeometry* pg, short r, short g, short b) { Set(pg, "renderbkg", r, g, b); }
		internal static void qmdrw_setViewAngle(CQ3dGeometry* pg, float horizontal, float vertical)
		{
			NativeObject o = Of(pg);
			if (o != null)
			{
				o.Numbers["horizontal"] = horizontal;
				o.Numbers["vertical"] = vertical;
			}
		}
		internal static void qmdrw_setDefaultViewDirection(CQ3dGeometry* pg) { qmdrw_setViewAngle(pg, 0, 0); }
		internal static void qmdrw_rotateViewAngleHorizontal(CQ3dGeometry* pg, float deg) { Add(pg, "horizontal", deg); }
		internal static void qmdrw_rotateViewAngleVertical(CQ3dGeometry* pg, float deg) { Add(pg, "vertical", deg); }
		internal static void qmdrw_zoomBgeom(CQ3dGeometry* pg, float kz) { Set(pg, "zoom", kz); }
		internal static void qmdrw_setZoomPlusPoint(CQ3dGeometry* pg, int x, int y, float kz) { Set(pg, "zoompoint", x, y, kz); }
		// a Qmodel with a picture has the coarse, medium and fine detail levels; an empty one has none
		internal static short qmdrw_getSuppportedDetailModes(CQ3dGeometry* pg) { return (short)(qmdrw_Qmodel_isEmpty((CQmodel*)pg) ? 0 : 7); }
		internal static bool qmdrw_setDetailMode(CQ3dGeometry* pg, short dm, short lod, short platform)
		{
			if (dm < 0 || dm > 15 || (qmdrw_getSuppportedDetailModes(pg) & (1 << dm)) == 0)
				return false;
			return Set(pg, "detailmode", dm, lod, platform);
		}
		internal static bool qmdrw_setEmulationAfterRFA(CQ3dGeometry* pg, bool enabled) { return Set(pg, "rfaemulation", enabled); }
		internal static bool qmdrw_Qmodel_isEmpty(CQmodel* pq)
		{
			NativeObject o = Of(pq);
			return o == null || o.Nodes == 0;
		}
		private static bool SetMaterial(CQmodel* pq, short id, string name, params object[] values)
		{
			return id >= 0 && !qmdrw_Qmodel_isEmpty(pq) && Set(pq, "material" + id + name, values);
		}
		internal static bool qmdrw_clcMaterial_setRGB(CQmodel* pq, short id, byte r, byte g, byte b) { return SetMaterial(pq, id, ".rgb", r, g, b); }
		internal static bool qmdrw_clcMaterial_setShine(CQmodel* pq, short id, byte shine) { return SetMaterial(pq, id, ".shine", shine); }
		internal static bool qmdrw_clcMaterial_setTransp(CQmodel* pq, short id, byte transp) { return SetMaterial(pq, id, ".transp", transp); }
		internal static bool qmdrw_Qmodel_setTagText(CQmodel* pq, char* tag, char* txt) { return Set(pq, "tag." + new string(tag), new string(txt)); }
		internal static bool qmdrw_clcQmodel(CQ3dGeometry* pg) { return Add(pg, "qmodelcalculations", 1); }
		internal static bool qmdrw_calculatePictureModel(CQ3dGeometry* pg) { return Add(pg, "picturecalculations", 1); }
		internal static bool qmdrw_connectObjToDsgPlane(CQ3dGeometry* pg, int dsgPlaneId, int objId) { return Set(pg, "dsgplane." + dsgPlaneId + "." + objId, objId); }
		internal static bool qmdrw_disconnectObjFromDsgPlane(CQ3dGeometry* pg, int dsgPlaneId, int objId)
		{
			NativeObject o = Of(pg);
			return o != null && o.Values.Remove("dsgplane." + dsgPlaneId + "." + objId);
		}
		internal static bool qmdrw_appendAndScalePicFrom(CQ3dGeometry* pg, CQ3dGeometry* source, short minCpId, short maxCpId)
		{
			NativeObject o = Of(pg), from = Of(source);
			if (o == null || from == null || from.Nodes == 0)
				return false;
			o.Nodes += from.Nodes;
			return Set(pg, "scaledby", minCpId, maxCpId);
		}
		internal static bool qmdrw_appendMaterialsAndPicture(CQ3dGeometry* pg, CQ3dGeometry* materials, CGmModel* gm)
		{
			NativeObject o = Of(pg), from = Of(materials), model = Of(gm);
			if (o == null || from == null || model == null)
				return false;
			foreach (KeyValuePair<string, string> value in from.Values.Where(v => v.Key.StartsWith("material")).ToList())
				o.Values[value.Key] = value.Value;
			o.Nodes += model.Nodes;
			return true;
		}

		// model data
		internal static CGmModel* qmdrw_CGmModel(CGmModel* gm) { return (CGmModel*)Register(gm, IntPtr.Zero); }
		internal static void qmdrw_reset_CGmModel(CGmModel* gm) { Of(gm)?.Reset(); }
		internal static void qmdrw_clear_CGmModel(CGmModel* gm) { Of(gm)?.Reset(); }
		internal static int qmdrw_CGmModel_getNmbOfNodes(CGmModel* gm)
		{
			NativeObject o = Of(gm);
			return o == null ? 0 : o.Nodes;
		}
		internal static void qmdrw_CGmModel_addPropValue(CGmModel* gm, short propId, double a, double b, double c) { Set(gm, "property" + propId, a, b, c); }
		internal static bool qmdrw_CGmModel_addColorMesh(CGmModel* gm, short rows, short columns, short shininessPrs, int flags)
		{
			NativeObject o = Of(gm);
			if (o == null || rows <= 0 || columns <= 0)
				return false;
			o.Nodes += rows * columns;
			return true;
		}
		internal static bool qmdrw_CGmModel_appendFrom(CGmModel* gm, CGmModel* from)
		{
			NativeObject o = Of(gm), source = Of(from);
			if (o == null || source == null)
				return false;
			o.Nodes += source.Nodes;
			return true;
		}
		internal static bool qmdrw_CGmModel_scale(CGmModel* gm, double kx, double ky, double kz) { return Set(gm, "scale", kx, ky, kz); }
		internal static void qmdrw_setModelptr_CGmModel(CGmModel* gm, CGmModel* from)
		{
			NativeObject o = Of(gm), source = Of(from);
			if (o != null && source != null)
				o.Nodes = source.Nodes;
		}
	}
}
