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

		private unsafe qd_handle_type* m_hqd;

		#endregion

		#region constructor, destructor

		// constructor
		public unsafe C3dControl(System.IntPtr hwndQd, int maxMSAALevel)
		{
			m_hqd = (qd_handle_type*)0;
            qd_handle_type* pqd = UnsafeNativeMethods.qd_init_qd_ctrl((HWND__*)hwndQd.ToPointer(), (short*)0);  // creates area for drawing on screen
            m_hqd = pqd;
			if (pqd != (qd_handle_type*)0)
			{
				UnsafeNativeMethods.qd_grid_set_mode(pqd, 0);  // sets the background grid to invisible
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
			m_hqd = (qd_handle_type*)0;

            qd_handle_type* pqd = UnsafeNativeMethods.qd_init_qd_ctrl((HWND__*)hwndQd.ToPointer(), (short*)0);
			m_hqd = pqd;
			if (pqd != (qd_handle_type*)0)
			{
				UnsafeNativeMethods.qd_grid_set_mode(pqd, 0);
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
			qd_handle_type* pqd = m_hqd;
			if (pqd != (qd_handle_type*)0)
                UnsafeNativeMethods.qd_facepicbkg_set(pqd, (short)r, (short)g, (short)b);
		}

		public unsafe void enableLeftBtnRotate()
		{
			qd_handle_type* p = m_hqd;
			if (p != (qd_handle_type*)0)
				UnsafeNativeMethods.qd_enable_fnc(p, 131072);
		}

		public unsafe void disableLeftBtnRotate()
		{
			qd_handle_type* p = m_hqd;
			if (p != (qd_handle_type*)0)
				UnsafeNativeMethods.qd_disable_fnc(p, 131072);
		}

        public unsafe void enableTextInRenderedMode()
        {
            qd_handle_type* p = m_hqd;
            if (p != (qd_handle_type*)0)
                UnsafeNativeMethods.qd_enable_fnc(p, 65536);
        }
        public unsafe void disableTextInRenderedMode()
        {
            qd_handle_type* p = m_hqd;
            if (p != (qd_handle_type*)0)
                UnsafeNativeMethods.qd_disable_fnc(p, 65536);
        }
		public unsafe void enablePerspectiveInRenderedMode()
		{
			qd_handle_type* p = m_hqd;
			if (p != (qd_handle_type*)0)
				UnsafeNativeMethods.qd_enable_fnc(p, 64);
		}

		public unsafe void disablePerspectiveInRenderedMode()
		{
			qd_handle_type* p = m_hqd;
			if (p != (qd_handle_type*)0)
				UnsafeNativeMethods.qd_disable_fnc(p, 64);
		}

		public unsafe void setEdgepicMode()
		{
			qd_handle_type* p = m_hqd;
			if (p != (qd_handle_type*)0)
				UnsafeNativeMethods.qd_picmode_set(p, 0);
		}

		public unsafe void setRenderedMode()
		{
			qd_handle_type* p = m_hqd;
			if (p != (qd_handle_type*)0)
				UnsafeNativeMethods.qd_picmode_set(p, 1);
		}

		public unsafe void reset()  // delete all objects and redraw
		{
			qd_handle_type* p = m_hqd;
			if (p != (qd_handle_type*)0)
				UnsafeNativeMethods.qd_obj_delete_all(p);

			qd_handle_type* p3 = m_hqd;
			if (p3 != (qd_handle_type*)0)
				UnsafeNativeMethods.qd_invapic(p3);
		}

		// mode independent set functions

		public unsafe void redraw()
		{
			qd_handle_type* p = m_hqd;
			if (p != (qd_handle_type*)0)
				UnsafeNativeMethods.qd_invapic(p);
		}

		// zoom to f * fit-to-screen(zoomExtents)
		public unsafe void zoom(float zoomRatio)
		{
			qd_handle_type* p1 = m_hqd;
			if (p1 != (qd_handle_type*)0)
			{
				UnsafeNativeMethods.qd_zoom_extents(p1);
				double f = (double)zoomRatio;
				if (Math.Abs(f - 1.0) > 0.02f)
					UnsafeNativeMethods.qd_zoom_minus(m_hqd, f);
			}
		}

		public void viewModel(C3dGeometry gm, bool resetZoom)
		{
			viewModel(gm, resetZoom, true);
		}

		public unsafe void viewModel(C3dGeometry gm, bool resetZoom, bool redrawPicture)
		{
			qd_handle_type* p = m_hqd;
			if (p != (qd_handle_type*)0 && gm != null && gm.nativeGeom() != null)
			{
				UnsafeNativeMethods.qmdrw_drawPicture(gm.nativeGeom(), p);
				if (resetZoom)
					UnsafeNativeMethods.qd_zoom_extents(p);
				if (redrawPicture)
					UnsafeNativeMethods.qd_invapic(p);
			}
		}

		public unsafe int wndProc(System.IntPtr hwnd, int msg, System.IntPtr wpar, System.IntPtr lpar)
		{
			void* wp = wpar.ToPointer();
			void* lp = lpar.ToPointer();
            return (int)UnsafeNativeMethods.qd_wndproc_func((HWND__*)hwnd.ToPointer(),
				(uint)msg, wp, lp);
		}

		#endregion Methods

		#region delphi interface

		protected unsafe void initPen(short nmb,int style, int width_pix, uint rgb)
		{
			qd_handle_type* p = m_hqd;
			if (p != (qd_handle_type*)0)
				UnsafeNativeMethods.qd_create_pen(p, nmb, style, -width_pix, (byte)rgb, (byte)(rgb >> 8), (byte)(rgb >> 16));
		}

		protected unsafe void resetPic()
		{
			qd_handle_type* p = m_hqd;
			if (p != (qd_handle_type*)0)
				UnsafeNativeMethods.qd_obj_delete_all(p);
		}

		// set viewpoint

        protected unsafe void setViewPoint(double vpx, double vpy, double vpz)
		{
			qd_handle_type* p = m_hqd;
			if (p != (qd_handle_type*)0)
				UnsafeNativeMethods.qd_vpoint_set(p, vpx, vpy, vpz);
		}

		#endregion
	}
}
