/*
 * Event data that names one cell of the NDS table by point row and parameter column.
 */
using System;

using MahApps.Metro.Controls;


namespace RoadApp
{
    public class NdsCellEventArgs : EventArgs
    {
        public int indexPoint { get; set; }

        public int indexParameter { get; set; }

        public NdsCellEventArgs()
        {
        }

    }
}
