/*
 * Wraps a native drawing-control handle that is attached to a window. Each constructor creates the
 * handle from the window and applies a fixed set of display settings, and the remaining methods
 * forward their arguments to native calls on that handle. Every method except wndProc does nothing
 * when the handle is null, so a control whose native creation failed stays inert instead of
 * throwing. Pictures come from a C3dGeometry through viewModel, which draws the geometry's native
 * object into this control and can refit and repaint it. Window messages are handed to the native
 * window procedure through wndProc.
 */
using System;


namespace Qdraw
{
	/////////////////////////////////////////////////////////////////////////
	// declaration of class C3dControl
	//
	/////////////////////////////////////////////////////////////////////////

	public partial class C3dControl
	{
		#region variables

		/// <summary>
		/// Native handle returned by qd_init_qd_ctrl. It is null when creation failed, and every
		/// guarded call below is then skipped.
		/// </summary>
		private unsafe qd_handle_type* m_hqd;

		#endregion

		#region constructor, destructor

		// constructor
		public unsafe C3dControl(System.IntPtr hwndQd, int maxMSAALevel)
		{
			// The managed window handle is converted to a raw native pointer, and the second
			// argument is passed as null.
			m_hqd = UnsafeNativeMethods.qd_init_qd_ctrl((HWND__*)hwndQd.ToPointer(), null);  // creates area for drawing on screen
			// If native creation returned null, all of the setup below is skipped and the control
			// stays inert.
			if (m_hqd != null)
			{
				UnsafeNativeMethods.qd_grid_set_mode(m_hqd, 0);  // sets the background grid to invisible
				UnsafeNativeMethods.qd_set_text3Dmode(m_hqd, 1);  // sets the text objects to be 3d text objects

                UnsafeNativeMethods.qd_cursor_set(m_hqd, UnsafeNativeMethods.LoadCursorW(null, (char*)32512), 0);  // 32512 means default cursor style

				UnsafeNativeMethods.qd_enable_fnc(m_hqd, 131139);

				UnsafeNativeMethods.qd_facepicbkg_set(m_hqd, 50, 180, 230);	// in rendered mode: set background color to blue

				UnsafeNativeMethods.qd_dragallowedmode_set(m_hqd, 2);

				UnsafeNativeMethods.qd_facepicmousemode_set(m_hqd, 15);

				// max. available level of multisampling in case of solid rendering (antialiasing)
				UnsafeNativeMethods.qd_set_max_multisampling_level(m_hqd, maxMSAALevel);

				UnsafeNativeMethods.qd_picmode_set(m_hqd, 1);  // 0: wireframe picture, 1: solid view
			}

		}

		// constructor
		public unsafe C3dControl(System.IntPtr hwndQd)
		{
			// Same setup as the other constructor, except that no multisampling limit is passed to
			// the native side.
			m_hqd = UnsafeNativeMethods.qd_init_qd_ctrl((HWND__*)hwndQd.ToPointer(), null);
			if (m_hqd != null)
			{
				UnsafeNativeMethods.qd_grid_set_mode(m_hqd, 0);
				UnsafeNativeMethods.qd_set_text3Dmode(m_hqd, 1);

				UnsafeNativeMethods.qd_cursor_set(m_hqd, UnsafeNativeMethods.LoadCursorW(null, (char*)32512), 0);

				UnsafeNativeMethods.qd_enable_fnc(m_hqd, 131139);

				UnsafeNativeMethods.qd_facepicbkg_set(m_hqd, 50, 180, 230);	// in rendered mode: set background color to blue

				UnsafeNativeMethods.qd_dragallowedmode_set(m_hqd, 2);

				UnsafeNativeMethods.qd_facepicmousemode_set(m_hqd, 15);

				UnsafeNativeMethods.qd_picmode_set(m_hqd, 1);  // 0: wireframe picture, 1: solid view
			}
		}

		#endregion

		#region methods

		// mode specific set functions and other functions
		public unsafe void setRenderedBkgColor(int r, int g, int b)
		{
			// The int components are narrowed to short, and no range check is made here.
			if (m_hqd != null)
                UnsafeNativeMethods.qd_facepicbkg_set(m_hqd, (short)r, (short)g, (short)b);
		}

		/// <summary>
		/// Sets the value 131072 on the handle. disableLeftBtnRotate clears that same value, so the
		/// two calls undo each other.
		/// </summary>
		public unsafe void enableLeftBtnRotate()
		{
			if (m_hqd != null)
				UnsafeNativeMethods.qd_enable_fnc(m_hqd, 131072);
		}

		public unsafe void disableLeftBtnRotate()
		{
			if (m_hqd != null)
				UnsafeNativeMethods.qd_disable_fnc(m_hqd, 131072);
		}

        /// <summary>
        /// Enable and disable both use the value 65536, so this pair toggles one setting.
        /// </summary>
        public unsafe void enableTextInRenderedMode()
        {
            if (m_hqd != null)
                UnsafeNativeMethods.qd_enable_fnc(m_hqd, 65536);
        }
        public unsafe void disableTextInRenderedMode()
        {
            if (m_hqd != null)
                UnsafeNativeMethods.qd_disable_fnc(m_hqd, 65536);
        }
		public unsafe void enablePerspectiveInRenderedMode()
		{
			if (m_hqd != null)
				UnsafeNativeMethods.qd_enable_fnc(m_hqd, 64);
		}

		public unsafe void disablePerspectiveInRenderedMode()
		{
			if (m_hqd != null)
				UnsafeNativeMethods.qd_disable_fnc(m_hqd, 64);
		}

		/// <summary>
		/// Only picture modes 0 and 1 are set by this pair of methods, and the constructors start
		/// in mode 1.
		/// </summary>
		public unsafe void setEdgepicMode()
		{
			if (m_hqd != null)
				UnsafeNativeMethods.qd_picmode_set(m_hqd, 0);
		}

		public unsafe void setRenderedMode()
		{
			if (m_hqd != null)
				UnsafeNativeMethods.qd_picmode_set(m_hqd, 1);
		}

		/// <summary>
		/// Deletes all objects and then repaints, unlike resetPic, which deletes without
		/// repainting.
		/// </summary>
		public unsafe void reset()  // delete all objects and redraw
		{
			if (m_hqd != null)
				UnsafeNativeMethods.qd_obj_delete_all(m_hqd);

			if (m_hqd != null)
				UnsafeNativeMethods.qd_invapic(m_hqd);
		}

		// mode independent set functions

		public unsafe void redraw()
		{
			if (m_hqd != null)
				UnsafeNativeMethods.qd_invapic(m_hqd);
		}

		// zoom to f * fit-to-screen(zoomExtents)
		public unsafe void zoom(float zoomRatio)
		{
			if (m_hqd != null)
			{
				// Always starts from the fit-to-screen view, so the result does not depend on
				// earlier zoom calls.
				UnsafeNativeMethods.qd_zoom_extents(m_hqd);
				double f = zoomRatio;
				// A ratio within 0.02 of 1 keeps the fit view. For example, 1.01 skips the call,
				// while 0.5 passes 0.5 to qd_zoom_minus.
				if (Math.Abs(f - 1.0) > 0.02f)
					UnsafeNativeMethods.qd_zoom_minus(m_hqd, f);
			}
		}

		/// <summary>
		/// Repaints by default.
		/// </summary>
		public void viewModel(C3dGeometry gm, bool resetZoom)
		{
			viewModel(gm, resetZoom, true);
		}

		/// <summary>
		/// Nothing happens if the control handle, the geometry or its native object is null.
		/// Drawing comes first so that zoom extents and the repaint both act on the newly drawn
		/// picture.
		/// </summary>
		public unsafe void viewModel(C3dGeometry gm, bool resetZoom, bool redrawPicture)
		{
			if (m_hqd != null && gm != null && gm.nativeGeom() != null)
			{
				UnsafeNativeMethods.qmdrw_drawPicture(gm.nativeGeom(), m_hqd);
				if (resetZoom)
					UnsafeNativeMethods.qd_zoom_extents(m_hqd);
				if (redrawPicture)
					UnsafeNativeMethods.qd_invapic(m_hqd);
			}
		}

		/// <summary>
		/// Uses the window handle passed in rather than m_hqd, so it runs even when the handle is
		/// null. The message parameters are passed as raw pointers, and the native result is cast
		/// to int.
		/// </summary>
		public unsafe int wndProc(System.IntPtr hwnd, int msg, System.IntPtr wpar, System.IntPtr lpar)
		{
            return (int)UnsafeNativeMethods.qd_wndproc_func((HWND__*)hwnd.ToPointer(),
				(uint)msg, wpar.ToPointer(), lpar.ToPointer());
		}

		#endregion Methods

		#region delphi interface

		/// <summary>
		/// rgb holds red in the low byte, green in the next byte and blue in the third. For
		/// example, 0x00FF8040 gives red 64, green 128 and blue 255. The pixel width is passed
		/// negated, so width 2 reaches the native call as -2.
		/// </summary>
		protected unsafe void initPen(short nmb,int style, int width_pix, uint rgb)
		{
			if (m_hqd != null)
				UnsafeNativeMethods.qd_create_pen(m_hqd, nmb, style, -width_pix, (byte)rgb, (byte)(rgb >> 8), (byte)(rgb >> 16));
		}

		/// <summary>
		/// Deletes all objects without repainting, so call redraw afterwards to update the screen.
		/// </summary>
		protected unsafe void resetPic()
		{
			if (m_hqd != null)
				UnsafeNativeMethods.qd_obj_delete_all(m_hqd);
		}

		// set viewpoint

        protected unsafe void setViewPoint(double vpx, double vpy, double vpz)
		{
			if (m_hqd != null)
				UnsafeNativeMethods.qd_vpoint_set(m_hqd, vpx, vpy, vpz);
		}

		#endregion
	}
}
