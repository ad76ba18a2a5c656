/*
 * Holds a material's id, name, red, green, blue, shininess and transparency in managed fields,
 * with no native resources. C3dGeometry.setQmodelMaterialColor and setQmodelMaterialColors read
 * the id and the five values and cast them to bytes for the native model. The constructor and
 * reset produce the same state: zero numbers and an empty name. The getColor and setColor
 * overloads read or write either the three color parts alone, or those together with shininess and
 * transparency.
 */
using System;

namespace Qdraw
{
    /////////////////////////////////////////////////////////////////////////
    // declaration of class CQmdMaterialColor
    //
    /////////////////////////////////////////////////////////////////////////

    public class CQmdMaterialColor : IDisposable
    {
        // constructor
        public CQmdMaterialColor()
        {
            m_id = 0;
            m_name = "";
            m_red = m_green = m_blue = 0;
            m_transparencyPrs = m_shininessPrs = 0;
        }

        /// <summary>
        /// There is nothing to release here; the method is virtual so a subclass can override it.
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
            m_id = 0;
            m_name = "";
            m_red = m_green = m_blue = 0;
            m_transparencyPrs = m_shininessPrs = 0;
        }

        public short id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public short red
        {
            get { return m_red; }
            set { m_red = value; }
        }

        public short green
        {
            get { return m_green; }
            set { m_green = value; }
        }

        public short blue
        {
            get { return m_blue; }
            set { m_blue = value; }
        }

        public short shininess
        {
            get { return m_shininessPrs; }
            set { m_shininessPrs = value; }
        }

        public short transparency
        {
            get { return m_transparencyPrs; }
            set { m_transparencyPrs = value; }
        }

        /// <summary>
        /// Values come back through ref, so callers must initialise the variables before the call.
        /// </summary>
        public void getColor(ref short r, ref short g, ref short b, ref short shinePrs, ref short transPrs)
        {
            r = m_red;
            g = m_green;
            b = m_blue;
            shinePrs = m_shininessPrs;
            transPrs = m_transparencyPrs;
        }

        public void getColor(ref short r, ref short g, ref short b)
        {
            r = m_red;
            g = m_green;
            b = m_blue;
        }

        public void setColor(short r, short g, short b, short shinePrs, short transPrs)
        {
            m_red = r;
            m_green = g;
            m_blue = b;
            m_shininessPrs = shinePrs;
            m_transparencyPrs = transPrs;
        }

        /// <summary>
        /// This shorter overload leaves shininess and transparency as they were.
        /// </summary>
        public void setColor(short r, short g, short b)
        {
            m_red = r;
            m_green = g;
            m_blue = b;
        }


        // protected data
        protected short m_id;
        protected string m_name;
        /// <summary>
        /// Color parts are stored as short but narrowed to byte when applied to the model, so only
        /// values from 0 to 255 survive unchanged.
        /// </summary>
        protected short m_red;
        protected short m_green;
        protected short m_blue;
        protected short m_shininessPrs;
        protected short m_transparencyPrs;
    }

}  // namespace Qdraw
