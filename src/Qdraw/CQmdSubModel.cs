/*
 * Holds a sub-model's id, name and type. The constructor calls reset, which clears the id and name
 * but leaves the type at its default or last value.
 */
using System;

namespace Qdraw
{
	/////////////////////////////////////////////////////////////////////////
	// declaration of class CQmdSubModel
	//
	/////////////////////////////////////////////////////////////////////////

	public class CQmdSubModel : IDisposable
	{
		// constructor
		public CQmdSubModel()
		{
			reset();
		}

		/// <summary>
		/// There is nothing to release here.
		/// </summary>
		protected virtual void
			Dispose(bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public void reset()
		{
			m_id = 0;
			m_name = "";
		}

		public int id
		{
			get { return m_id; }
			set { m_id = value; }
		}

		public string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public subModelType type
		{
			get { return m_type; }
			set { m_type = value; }
		}


        // protected data
        protected int m_id;
        protected string m_name;
        protected subModelType m_type;

    }  // CQmdSubModel
}
