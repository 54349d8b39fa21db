using System.Windows.Forms;
using Agilent.B1500.Common;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{	
    /// <summary>
    /// A cell contains WavePatternClass, Port address and associated WavePatternEditors GUI
    /// </summary>
    public class WavePatternGuiCell
    {
        #region Private variables
        
        private WavePatternEditors wpe = null;
        private WavePatternClass wp = null;
        private PortAddress pa = null;
        /// <summary>
        /// A new cell is displayed by default. Both constructors keep this true.
        /// </summary>
        private bool display = true;

        #endregion

        #region Properties

        public bool Display
        {
            get { return display; }
            set { display = value; }
        }

        /// <summary>
        /// Get the WavePatternEditors reference
        /// </summary>
        public WavePatternEditors Wpe
        {
            get { return wpe; }
            // Only the editor can be swapped after construction. The pattern and the port address
            // are fixed once the cell is built.
            set { wpe = value; }
        }
        
        /// <summary>
        /// Get the port address reference
        /// </summary>
        public PortAddress Pa
        {
            get { return pa; }
        }
        
        /// <summary>
        /// Get the wave pattern class reference
        /// </summary>
        public WavePatternClass Wp
        {
            get { return wp; }
        }

        #endregion

        #region Constructor
      
        /// <summary>
        /// Wave pattern GUI cell constructor
        /// </summary>
        /// <param name="wpe"> WavePatternEditors </param>
        /// <param name="wp"> WavePatternClass </param>
        /// <param name="pa"> PortAddress </param>
        public WavePatternGuiCell(WavePatternEditors wpe, WavePatternClass wp, PortAddress pa)
            : this(wpe, wp)
        {
            // The chained constructor first sets the port to null, so it must be assigned here,
            // after the chain.
            this.pa = pa;
        }
        
        /// <summary>
        /// Wave pattern GUI cell, only have wave pattern and GUI object
        /// </summary>
        /// <param name="wpe"> WavePatternEditors </param>
        /// <param name="wp"> WavePatternClass </param>
        public WavePatternGuiCell(WavePatternEditors wpe, WavePatternClass wp)
        {
            this.wpe = wpe;
            this.wp = wp;
            // A cell built without a port reports a null Pa. Callers need to handle that case.
            this.pa = null;
            this.Display = true;
        }
        #endregion
    }
}
