/*
 * Owns one native geometry object, which is created in the constructor and released by Dispose or
 * by the finalizer. It forwards view, pen, dimension-text, detail, material and tag settings to
 * that object. Each forwarding method checks the native pointer first and returns false, 0 or
 * nothing when it is null, so an instance whose allocation failed behaves as empty. Several calls
 * pass the same pointer as a CQmodel, so materials, tags and calculations are changed through it
 * as well. Other wrappers reach the pointer through nativeGeom; C3dControl.viewModel uses it to
 * draw, and appendMaterialsAndPicture combines it with another geometry and a C3dGmodel.
 */
using System;


namespace Qdraw
{
	/////////////////////////////////////////////////////////////////////////
	// declaration of class C3dGeometry
	//
	/////////////////////////////////////////////////////////////////////////

	public partial class C3dGeometry : IDisposable
	{
		#region variables

		/// <summary>
		/// Null when native allocation returned null or after disposal, and every method then
		/// treats the object as having nothing to act on.
		/// </summary>
		protected unsafe CQ3dGeometry* m_pg;  // pointer to unmanaged object

		#endregion

		// created the unsafe object and get the pointer to it
		public unsafe C3dGeometry()
		{
            // Native memory is obtained from qmdrw_new and then initialised by qmdrw_CQ3dGeometry,
            // whose result becomes m_pg.
            CQ3dGeometry* pm = (CQ3dGeometry*)UnsafeNativeMethods.qmdrw_new(154);
            // ok stays false only if qmdrw_CQ3dGeometry throws. In that case the finally block
            // deletes the allocated memory so it is not leaked, and the exception still
            // propagates.
            bool ok = false;
            try
            {
                if (pm != null)
                {
                    m_pg = UnsafeNativeMethods.qmdrw_CQ3dGeometry(pm);
                    ok = true;
                }
                else
                    m_pg = null;

                ok = true;
            }
            finally
            {
                // free unmanaged memory if wrapper constructor threw an exception
                if (!ok)
                {
                    UnsafeNativeMethods.qmdrw_delete(pm);
                }
            }
		}

		/// <summary>
		/// Finalizer path that releases the native object when Dispose was never called.
		/// </summary>
		~C3dGeometry()
		{
			Dispose(false);
		}

		/// <summary>
		/// disposing is not used, so the finalizer and Dispose release the native object in the
		/// same way.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			_Dispose();
		}
		public void Dispose()
		{
			Dispose(true);
			// Once the native object is freed, the finalizer has nothing left to do, so it is
			// suppressed.
			GC.SuppressFinalize(this);
		}

		// Methods

		public unsafe void reset()
		{
			if (m_pg != null)
                UnsafeNativeMethods.qmdrw_resetGeom(m_pg);
		}

		public unsafe void setViewMode(viewMode vm)
		{
			if (m_pg != null)
			{
                // The view-mode enum is narrowed to short, and the third argument passed is true.
                UnsafeNativeMethods.qmdrw_setViewMode(m_pg, (short)vm, true);
			}
		}

		public unsafe void useOriginalPictureOrigin()
		{
			if (m_pg != null)
                UnsafeNativeMethods.qmdrw_setDrawOptions(m_pg, 1);  // 1: useOriginalPicOrig
		}

		public unsafe void usePenDefinitionsByQmodel()
		{
			if (m_pg != null)
                UnsafeNativeMethods.qmdrw_usePenDefinitionsByQmod(m_pg);
			
		}

		/// <summary>
		/// The enum values are passed as shorts. Returns the native result, or false when there is
		/// no native object.
		/// </summary>
		public unsafe bool initPen(
			penNmb nmb,			// [i] number of the pen 
			penStyle styleId,	// [i] dash style like solid, dash, etc.
			short width,		// [i] width in world coordinates or pixels
			bool widthIsPixels,	// [i] true: width is given in pixels
			short rgbRed,		// [i] color and intensity (256*256*256 values)
			short rgbGreen,		// [i] color and intensity (256*256*256 values)
			short rgbBlue)		// [i] color and intensity (256*256*256 values)
		{
			if (m_pg != null)
                return UnsafeNativeMethods.qmdrw_initPen(m_pg, (short)nmb, (short)styleId, width, widthIsPixels, rgbRed, rgbGreen, rgbBlue);
			return false;
		}

		//** Methods:  usage of dimtext color and height settings

		public unsafe void useAllDimtextSettingsByQmodel()
		{
			// Runs the same three resets as useDimtextHeightByQmodel,
			// useDimlineArrowLengthByQmodel and useDimtextColorByQmodel, in that order.
			if (m_pg != null)
			{
				// reset all dimtext related command settings to use again the values that are in the active Qmodel object
                UnsafeNativeMethods.qmdrw_useDimtextHeightByQmod(m_pg);
                UnsafeNativeMethods.qmdrw_useDimlineArrowLengthByQmod(m_pg);
                UnsafeNativeMethods.qmdrw_useDimtextColorByQmod(m_pg);
			}
		}

        public unsafe void useDimtextHeightByQmodel()
		{
			if (m_pg != null)
                UnsafeNativeMethods.qmdrw_useDimtextHeightByQmod(m_pg);
		}

		public unsafe void setDimtextHeight(short height, bool isPixels)
		{
			if (m_pg != null)
                UnsafeNativeMethods.qmdrw_setDimtextHeight(m_pg, height, isPixels);
		}

        public unsafe void useDimlineArrowLengthByQmodel()
		{
			if (m_pg != null)
                UnsafeNativeMethods.qmdrw_useDimlineArrowLengthByQmod(m_pg);
		}

		public unsafe void setDimlineArrowLength(float length, bool isPixels)
		{
			if (m_pg != null)
                UnsafeNativeMethods.qmdrw_setDimlineArrowLength(m_pg, length, isPixels);
		}

        public unsafe void useDimtextColorByQmodel()
		{
			if (m_pg != null)
                UnsafeNativeMethods.qmdrw_useDimtextColorByQmod(m_pg);
		}

        public unsafe void setDimtextColor(short r, short g, short b)
		{
			if (m_pg != null)
                UnsafeNativeMethods.qmdrw_setDimtextColor(m_pg, r, g, b);
		}

		public unsafe void setCalculationResolution(calculationResolution cr)
		{
			if (m_pg != null)
                UnsafeNativeMethods.qmdrw_setCalcResolution(m_pg, (short)cr);
		}

		/// <summary>
		/// Sets or clears draw option 2. useOriginalPictureOrigin sets option 1 through the same
		/// call.
		/// </summary>
		public unsafe void enableTextVisibilityInRenderedMode(bool b)
		{
			if (m_pg != null)
			{
				if (b)
                    UnsafeNativeMethods.qmdrw_setDrawOptions(m_pg, 2);	// 2: showTextInRenderedMode
				else
                    UnsafeNativeMethods.qmdrw_unsetDrawOptions(m_pg, 2);
			}
		}

        public unsafe void setWireframeBkgColor(short r, short g, short b)
		{
			if (m_pg != null)
                UnsafeNativeMethods.qmdrw_setWireframeBkgColor(m_pg, r, g, b);
		}

        public unsafe void setRenderBkgColor(short r, short g, short b)
		{
			if (m_pg != null)
                UnsafeNativeMethods.qmdrw_setRenderBkgColor(m_pg, r, g, b);
		}

        public unsafe void setViewAngle(float horizontal_deg, float vertical_deg)
		{
			if (m_pg != null)
                UnsafeNativeMethods.qmdrw_setViewAngle(m_pg, horizontal_deg, vertical_deg);
		}

        public unsafe void setDefaultViewDirection()
		{
			if (m_pg != null)
                UnsafeNativeMethods.qmdrw_setDefaultViewDirection(m_pg);
		}

        public unsafe void rotateViewAngleHorizontal(float fiiDeg)
		{
			if (m_pg != null)
                UnsafeNativeMethods.qmdrw_rotateViewAngleHorizontal(m_pg, fiiDeg);
		}

        public unsafe void rotateViewAngleVertical(float fiiDeg)
		{
			if (m_pg != null)
                UnsafeNativeMethods.qmdrw_rotateViewAngleVertical(m_pg, fiiDeg);
		}

		/// <summary>
		/// Passes kz to the geometry's own zoom, which is separate from C3dControl.zoom acting on
		/// the control.
		/// </summary>
		public unsafe void zoom(float kz)
		{
			if (m_pg != null)
                UnsafeNativeMethods.qmdrw_zoomBgeom(m_pg, kz);
		}

		// set zoom ratio using the screen point and the zoom ratio
		public unsafe void setZoomPlusPoint(int xPix, int yPix, float kZoom)
		{
			if (m_pg != null)
                UnsafeNativeMethods.qmdrw_setZoomPlusPoint(m_pg, xPix, yPix, kZoom);
		}

		/// <summary>
		/// The three enums are narrowed to short. Returns the native result, or false when there is
		/// no native object.
		/// </summary>
		public unsafe bool setDetailMode(detailMode dm, LODLevel LODLevel, targetPlatform platfrom)
		{
            if (m_pg != null)
                return UnsafeNativeMethods.qmdrw_setDetailMode(m_pg, (short)dm, (short)LODLevel, (short)platfrom);
            return false;
		}

		public unsafe bool setRFADrawingEmulation(bool emulationEnabled)
		{
            if (m_pg != null)
                return UnsafeNativeMethods.qmdrw_setEmulationAfterRFA(m_pg, emulationEnabled);
			return false;
		}

		/// <summary>
		/// Returns 0 when there is no native object, so callers cannot tell that case apart from a
		/// native answer of 0.
		/// </summary>
		public unsafe short getSuppportedDetailModes()
		{
			if (m_pg != null)
                return UnsafeNativeMethods.qmdrw_getSuppportedDetailModes(m_pg);
			return 0;
		}

		public unsafe bool hasQmodel()
		{
            // Reads the geometry pointer as a CQmodel. Returns false when there is no native
            // object or when the native model reports empty.
            if (m_pg != null && !UnsafeNativeMethods.qmdrw_Qmodel_isEmpty((CQmodel*)m_pg))
				return true;
			return false;
		}

		public unsafe bool setQmodelMaterialColors(CQmdMaterialColor[] materials)
		{
			if (m_pg != null)
			{
                // For each material, all three setters run even after an earlier one fails, and
                // any single failure makes the result false. An empty array returns true, and a
                // null array throws when Length is read. Values are cast to byte, which keeps only
                // the low 8 bits, so 300 becomes 44.
                CQmodel* pq = (CQmodel*)m_pg;

                bool ok = true;
				for (int i = 0; i < materials.Length; ++i)
				{
					if (!UnsafeNativeMethods.qmdrw_clcMaterial_setRGB(pq, materials[i].id,
						(byte)materials[i].red, (byte)materials[i].green, (byte)materials[i].blue))
					
						ok = false;
					
					if (!UnsafeNativeMethods.qmdrw_clcMaterial_setShine(pq, materials[i].id,
						(byte)materials[i].shininess))
                      ok = false;
                      
					if (!UnsafeNativeMethods.qmdrw_clcMaterial_setTransp(pq, materials[i].id,
						(byte)materials[i].transparency))
					
						ok = false;
				}
				return ok;
			}
			return false;
		}

		/// <summary>
		/// Applies the same three setters as setQmodelMaterialColors to a single material. A null
		/// mat throws when its id is read.
		/// </summary>
		public unsafe bool setQmodelMaterialColor(CQmdMaterialColor mat)
		{
			if (m_pg != null)
			{
				bool ok = true;
                if (!UnsafeNativeMethods.qmdrw_clcMaterial_setRGB((CQmodel*)m_pg, mat.id,
					(byte)mat.red, (byte)mat.green, (byte)mat.blue))
                    ok = false;

				if (!UnsafeNativeMethods.qmdrw_clcMaterial_setShine((CQmodel*)m_pg, mat.id,
					(byte)mat.shininess))
                    ok = false;

                if (!UnsafeNativeMethods.qmdrw_clcMaterial_setTransp((CQmodel*)m_pg, mat.id,
					(byte)mat.transparency))
                    ok = false;
				return ok;
			}
			return false;
		}

		/// <summary>
		/// Recomputes the model. setTagText calls this when it is asked to update calculations.
		/// </summary>
		public unsafe bool updateQmodelCalculations()
		{
			if (m_pg != null)
                return UnsafeNativeMethods.qmdrw_clcQmodel(m_pg);
			return false;
		}

		/// <summary>
		/// Sets the text without recalculating.
		/// </summary>
		public bool setTagText(string tag, string txt)
		{
			return setTagText(tag, txt, false);
		}

		public unsafe bool setTagText(string tag, string txt, bool updateCalculations)
		{
			if (m_pg == null)
				return false;
			bool ok;
			// fixed pins both strings for the duration of the native call, and a null string gives
			// a null pointer.
			fixed (char* pTag = tag, pTxt = txt)
				ok = UnsafeNativeMethods.qmdrw_Qmodel_setTagText((CQmodel*)m_pg, pTag, pTxt);
			// Recalculation runs only after a successful set, and its result replaces ok.
			if (ok && updateCalculations)
				ok = updateQmodelCalculations();
			return ok;
		}

		public unsafe bool connectObjToDsgPlane(int dsgPlaneId, int objId)
		{
			if (m_pg != null)
                return UnsafeNativeMethods.qmdrw_connectObjToDsgPlane(m_pg, dsgPlaneId, objId);
			return false;
		}

		public unsafe bool disconnectObjFromDsgPlane(int dsgPlaneId, int objId)
		{
			if (m_pg != null)
                return UnsafeNativeMethods.qmdrw_disconnectObjFromDsgPlane(m_pg, dsgPlaneId, objId);
			return false;
		}

		/// <summary>
		/// qm is taken by ref but never reassigned. Returns false when either native object is
		/// missing, and minCpId and maxCpId are passed through unchanged.
		/// </summary>
		public unsafe bool appendAndScalePicFrom(ref C3dGeometry qm,
			short minCpId, short maxCpId)
		{
			if (m_pg != null)
			{
				if (qm != null)
				{
					if (qm.m_pg != null)
						return UnsafeNativeMethods.qmdrw_appendAndScalePicFrom(m_pg, qm.m_pg, minCpId, maxCpId);
				}
			}
			return false;
		}

		/// <summary>
		/// All of this object, qm, qm's native object, gm and gm's native model must be present,
		/// otherwise the method returns false.
		/// </summary>
		public unsafe bool appendMaterialsAndPicture(C3dGeometry qm, C3dGmodel gm)
		{
            if (m_pg != null && qm != null && qm.m_pg != null && gm != null)
			{
				CGmModel* gm_ = gm.nativeModel();
				if (gm_ != null)
                    return UnsafeNativeMethods.qmdrw_appendMaterialsAndPicture(m_pg, qm.m_pg, gm_);
			}
			return false;
		}

		public unsafe bool calculatePictureModel()
		{
			if (m_pg != null)
                return UnsafeNativeMethods.qmdrw_calculatePictureModel(m_pg);
			return false;
		}

		#region pass to/from CLR of CQ3dGeometry class

		/// <summary>
		/// Returns the raw pointer without transferring ownership. The pointer becomes invalid once
		/// this object is disposed, so callers must not keep it.
		/// </summary>
		protected internal unsafe CQ3dGeometry* nativeGeom()
		{
			return m_pg;
		}

		#endregion

		private unsafe void _Dispose()
		{
			// The native object is cleared and then deleted, and m_pg is set to null so that a
			// second Dispose or the finalizer does nothing.
			CQ3dGeometry* p = m_pg;	// shortcut
			if (p != null)
			{
				// clear complete memory
                UnsafeNativeMethods.qmdrw_clear3dGeom(p);
                UnsafeNativeMethods.qmdrw_delete(p);
				m_pg = null;
			}
		}
	}  // C3dGeometry

}  // namespace Qdraw
