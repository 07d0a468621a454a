/*
 * Relays radius changes from the prong editor's handles to subscribers of one static event, which
 * OnRadiusModified raises.
 */
using System;
using EvroTra.Gumballs.ProngGumballs;

namespace Annotations
{
    /// <summary>
    /// Events of the prong editor's handles.
    /// </summary>
    public static class ProngGumballEvents
    {
        public static event EventHandler<ProngRadiusModified> RadiusModified;

        public static void OnRadiusModified(object sender, ProngRadiusModified e)
        {
            // The local copy keeps a concurrent unsubscribe from nulling the delegate between the
            // check and the call.
            EventHandler<ProngRadiusModified> handler = RadiusModified;
            if (handler != null) handler(sender, e);
        }
    }
}
