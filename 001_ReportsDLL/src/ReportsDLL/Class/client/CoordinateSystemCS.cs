using System;
using System.Xml.Serialization;

namespace RENRAVEL {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum CoordSysType {
        
        ECEF,
        
        GEODETIC,
        
        GRID,
        
        LOCAL,
        
        VERTICAL,
    }
}
