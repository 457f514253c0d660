/*
 * Holds process-wide static slots for the add-in instance and the Word application factory, each
 * assignable once, and builds the ribbon collection lazily from that factory. Factory must be set
 * before Ribbons is first read.
 */
namespace Zenveza.WordAddIn {
    using Microsoft.Office.Tools.Word;
    using System;
    using System.Diagnostics;
    using System.Windows.Forms;
    using Office = Microsoft.Office.Core;
    using Tools = Microsoft.Office.Tools;
    using Word = Microsoft.Office.Interop.Word;
    using System.Runtime.CompilerServices;


    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
    internal sealed partial class Globals {
        
        // Please do not change any of the partial methods or constructors!
        
        private Globals() {
        }
        
        /// <summary>
        /// Set once through the ThisAddIn property and never cleared afterwards.
        /// </summary>
        private static ThisAddIn _ThisAddIn;
        
        private static global::Microsoft.Office.Tools.Word.ApplicationFactory _factory;
        
        internal static ThisAddIn ThisAddIn {
            get {
                return _ThisAddIn;
            }
            // A second non-null assignment throws NotSupportedException, so the first instance is
            // kept; assigning null while the slot is still empty leaves it open.
            set {
                if ((_ThisAddIn == null)) {
                    _ThisAddIn = value;
                }
                else {
                    throw new System.NotSupportedException();
                }
            }
        }
        
        internal static Microsoft.Office.Tools.Word.ApplicationFactory Factory {
            get {
                return _factory;
            }
            set {
                if ((_factory == null)) {
                    _factory = value;
                }
                else {
                    throw new System.NotSupportedException();
                }
            }
        }
        
        private static ThisRibbonCollection _ThisRibbonCollection;
        
        internal static ThisRibbonCollection Ribbons {
            get {
                if ((_ThisRibbonCollection == null)) {
                    // Built on first read from the factory's ribbon factory; if Factory is still
                    // null this line throws NullReferenceException.
                    _ThisRibbonCollection = new ThisRibbonCollection(Globals.Factory.GetRibbonFactory());
                }
                return _ThisRibbonCollection;
            }
        }
    }
}
