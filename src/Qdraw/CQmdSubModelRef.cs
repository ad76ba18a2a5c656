/*
 * Pairs an object id with a sub-model id; both are zero after construction or reset, and no native
 * resources are held.
 */
using System;

namespace Qdraw
{
	/////////////////////////////////////////////////////////////////////////
	// declaration of class CQmdSubModelRef
	//
	/////////////////////////////////////////////////////////////////////////

	public class CQmdSubModelRef : IDisposable
	{
		// constructor
		public CQmdSubModelRef()
		{
			m_objId = 0;
			m_subId = 0;
		}

		protected virtual void
			Dispose(bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Sets both ids back to zero, matching a freshly constructed reference.
		/// </summary>
		public void reset()
		{
			m_objId = 0;
			m_subId = 0;
		}

		public int subId
		{
			get { return m_subId; }
			set { m_subId = value; }
		}

		public int objId
		{
			get { return m_objId; }
			set { m_objId = value; }
		}


		// protected data
		protected int m_subId;
		protected int m_objId;

	}  // CQmdSubModelRef
}
