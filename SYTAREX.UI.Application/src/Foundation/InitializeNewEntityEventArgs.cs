/*
 * Event data carrying a newly created entity, with a settable Cancel flag the raiser can read back
 * after handlers run.
 */
using System;
using System.ComponentModel;
using TrackableEntities;

namespace SYTAREX.UI.Application.Foundation
{
    public class InitializeNewEntityEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
        public INotifyPropertyChanged Entity { get; private set; }

        public InitializeNewEntityEventArgs(INotifyPropertyChanged entity)
        {
            this.Entity = entity;
        }
    }
}
