/*
 * Holds a named numeric variable made of a string id, a string description and a double value, all
 * empty or zero after construction or reset. Unlike CQmdParameter, whose value is a string, the
 * value here is a double.
 */
using System;

namespace Qdraw
{
    /////////////////////////////////////////////////////////////////////////
    // declaration of class CQmdVariable
    //
    /////////////////////////////////////////////////////////////////////////

    public class CQmdVariable : IDisposable
    {
        // constructor
        public CQmdVariable()
        {
            m_id = m_desc = "";
            m_value = 0.0;
        }

        /// <summary>
        /// There is nothing to release here; the method is virtual for subclasses.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void reset()
        {
            m_id = "";
            m_desc = "";
            m_value = 0.0;
        }

        public string id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public string desc
        {
            get { return m_desc; }
            set { m_desc = value; }
        }

        public double value
        {
            get { return m_value; }
            set { m_value = value; }
        }


        // protected data
        protected string m_id;
        protected string m_desc;
        protected double m_value;

    }  // CQmdVariable

}  // namespace Qdraw
