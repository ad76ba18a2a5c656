/*
 * Owns one native model object with the same life cycle as C3dGeometry: it is allocated in the
 * constructor and released by Dispose or by the finalizer, and every call is skipped when the
 * pointer is null. Material properties, color meshes, scaling and appending from another model are
 * forwarded to it. C3dGeometry.appendMaterialsAndPicture reads its pointer through nativeModel.
 */
using System;


namespace Qdraw
{
	/////////////////////////////////////////////////////////////////////////
	// declaration of class C3dGmodel
	//
	/////////////////////////////////////////////////////////////////////////

	public class C3dGmodel : IDisposable
	{
		/// <summary>
		/// Null when allocation failed or after disposal.
		/// </summary>
		protected unsafe CGmModel* m_gm;

		// constructor, destructor etc
		public unsafe C3dGmodel()
		{
            CGmModel* gm = (CGmModel*)UnsafeNativeMethods.qmdrw_new(16);
            // ok is set in both branches, so the finally block deletes the memory only when
            // qmdrw_CGmModel throws.
            bool ok = false;
            try
            {
                if (gm != null)
                {
                    m_gm = UnsafeNativeMethods.qmdrw_CGmModel(gm);
                    ok = true;
                }
                else
                {
                    m_gm = null;
                    ok = true;
                }
            }
            finally
            {
                // free unmanaged memory if wrapper constructor threw an exception
                if (!ok)
                {
                    UnsafeNativeMethods.qmdrw_delete(gm);
                }
            }
		}

		~C3dGmodel()
		{
			Dispose(false);
		}

		protected virtual void
			Dispose(bool disposing)
		{
			_Dispose();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}


		public unsafe void reset()
		{
			if (m_gm != null)
                UnsafeNativeMethods.qmdrw_reset_CGmModel(m_gm);
		}

		public unsafe int nmbOfNodes()
		{
			if (m_gm != null)
                return UnsafeNativeMethods.qmdrw_CGmModel_getNmbOfNodes(m_gm);
			return 0;
		}

		public unsafe bool addMaterialProperty(materialProperty mpId, double r, double g, double b)
		{
			if (m_gm != null)
			{
                UnsafeNativeMethods.qmdrw_CGmModel_addPropValue(m_gm, (short)mpId, r, g, b);
                // The native call returns no result, so true only means that the native object
                // existed.
                return true;
			}
			return false;
		}

		public unsafe bool addTransparency(double transPrc)
		{
			if (m_gm != null)
			{
                UnsafeNativeMethods.qmdrw_CGmModel_addPropValue(m_gm,
                    (short)materialProperty.qdrwMat_transparency, transPrc, 0.0, 0.0);
                return true;
			}
			return false;
		}

		public unsafe bool addShininess(double shinePrc)
		{
			if (m_gm != null)
			{
                UnsafeNativeMethods.qmdrw_CGmModel_addPropValue(m_gm,
                   (short)materialProperty.qdrwMat_shininess, shinePrc / 100.0, 0.0, 0.0);
                return true;
			}
			return false;
		}

		public unsafe bool addColorMesh(short nmbOfRows, short nmbOfColumns, short shininessPrs)
		{
			// The last argument passed is 0.
			if (m_gm != null)
                return UnsafeNativeMethods.qmdrw_CGmModel_addColorMesh(m_gm, nmbOfRows, nmbOfColumns, shininessPrs, 0);
			return false;
		}

		public unsafe bool appendModeldataFrom(C3dGmodel gmFrom)
		{
			// Both native objects must exist; otherwise the method returns false.
			if ( (m_gm != null) && (gmFrom != null) && ( gmFrom.m_gm != null) )
			{
                return UnsafeNativeMethods.qmdrw_CGmModel_appendFrom(m_gm, gmFrom.m_gm);
			}
			return false;
		}

		public unsafe bool scale(double kx, double ky, double kz)
		{
			if (m_gm != null)
                return UnsafeNativeMethods.qmdrw_CGmModel_scale(m_gm, kx, ky, kz);
			return false;
		}

		// pass to CLR object to unmanaged world
		protected internal unsafe CGmModel* nativeModel()
		{
			return m_gm;
		}

        /// <summary>
        /// Only this object's pointer is checked, and gmFrom is forwarded to the native model as
        /// given.
        /// </summary>
        protected internal unsafe void setNativeModel(CGmModel* gmFrom)
        {
            if(m_gm != null)
                UnsafeNativeMethods.qmdrw_setModelptr_CGmModel(m_gm, gmFrom);
        }

		private unsafe void _Dispose()
		{
			// Clears, deletes and then nulls the pointer, so repeated disposal does nothing.
			CGmModel* p = m_gm;
			if (p != null)
			{
                UnsafeNativeMethods.qmdrw_clear_CGmModel(p);
                UnsafeNativeMethods.qmdrw_delete(p);
				m_gm = null;
			}
		}


	}  // C3dGmodel
}
