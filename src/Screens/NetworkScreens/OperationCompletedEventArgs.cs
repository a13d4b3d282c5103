/*
 * Carries an IAsyncResult to event handlers; the constructor sets it, and the AsyncResult property
 * reads or replaces it.
 */
using System;

namespace HockeyAction.Screens.NetworkScreens
{
    public class OperationCompletedEventArgs : EventArgs
    {
        private IAsyncResult asyncResult;
        public IAsyncResult AsyncResult
        {
            get
            {
                return asyncResult;
            }

            set
            {
                asyncResult = value;
            }
        }        
        
        public OperationCompletedEventArgs(IAsyncResult asyncResult)
        {
            this.asyncResult = asyncResult;
        }
    }
}
