/*
 * Holds a parameter's id, description and value as strings, plus a value type, with no native
 * resources. The constructor and reset set the three strings to empty. valueType is touched by
 * neither, so it keeps its default or its last set value.
 */
using System;

namespace Qdraw
{
    /////////////////////////////////////////////////////////////////////////
    // declaration of class CQmdParameter
    //
    /////////////////////////////////////////////////////////////////////////

    public class CQmdParameter : IDisposable
    {
        // constructor
        public CQmdParameter()
        {
            m_id = m_desc = m_value = "";
        }

        /// <summary>
        /// There is nothing to release here; the method is virtual so a subclass can add cleanup.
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
            m_value = "";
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

        public string value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        public parameterValueType valueType
        {
            get { return m_valueType; }
            set { m_valueType = value; }
        }


        // protected data
        protected string m_id;
        protected string m_desc;
        protected string m_value;
        protected parameterValueType m_valueType;

    }  // CQmdParameter

}  // namespace Qdraw
