/*
 * Event data carrying one public double field, Valor.
 */
using System;

namespace EvroTra.Geometry
{
    public class myEvents : System.EventArgs
    {
        public myEvents()
	    {

	    }

        public double Valor;
    }
}
