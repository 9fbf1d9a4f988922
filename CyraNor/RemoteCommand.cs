/*
 * Holds one Executing flag that starts false and is read and written under a lock on the instance.
 */
namespace CyraNor
{
    public class RemoteCommand
    {
        private bool executing;

        public bool Executing
        {
            get
            {
                // Locking on the instance makes the getter and setter wait for each other across
                // threads.
                lock (this)
                {
                    return executing;
                }
            }
            set
            {
                lock (this)
                {
                    executing = value;
                }
            }
        }

        public RemoteCommand()
        {
            executing = false;            
        }
     
    }
}
