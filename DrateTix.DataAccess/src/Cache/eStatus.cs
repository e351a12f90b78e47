/*
 * Lists four status values with fixed integers; Waiting is 0, so default(eStatus) and an unset
 * field read as Waiting.
 */
namespace DrateTix.DataAccess.Cache
{
    public enum eStatus
    {
        Waiting = 0,
        SuccessFull = 1,
        Cancel = 2,
        Fail = 3,
    }
}
