/*
 * Holds descriptive preference fields (name, description, author and date) and two support flags,
 * with no native resources. The constructor calls reset, so a new object and a reset one are
 * identical: all strings empty and both flags true.
 */
using System;


namespace Qdraw
{
    /////////////////////////////////////////////////////////////////////////
    // declaration of class CQmdPreferences
    //
    /////////////////////////////////////////////////////////////////////////

    public class CQmdPreferences : IDisposable
    {
        // constructor
        public CQmdPreferences()
        {
            reset();
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Both flags default to true, so a caller must clear them explicitly to mark a feature as
        /// unsupported.
        /// </summary>
        public void reset()
        {
            m_name = "";
            m_desc = "";
            m_author = "";
            m_date = "";
            m_catSupported = true;
            m_lodSupported = true;
        }

        public string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public string description
        {
            get { return m_desc; }
            set { m_desc = value; }
        }

        public string author
        {
            get { return m_author; }
            set { m_author = value; }
        }

        /// <summary>
        /// The date is kept as a free-form string, and no format is checked.
        /// </summary>
        public string date
        {
            get { return m_date; }
            set { m_date = value; }
        }

        public bool CATSupported
        {
            get { return m_catSupported; }
            set { m_catSupported = value; }
        }

        public bool LODSupported
        {
            get { return m_lodSupported; }
            set { m_lodSupported = value; }
        }


        // protected data
        protected string m_name;
        protected string m_desc;
        protected string m_author;
        protected string m_date;
        protected bool m_catSupported;
        protected bool m_lodSupported;

    }

}  // namespace Qdraw
