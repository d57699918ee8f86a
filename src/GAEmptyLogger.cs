/// <summary>
/// Implements IGALogger with a constructor and methods that do nothing, so every logging call is
/// silently discarded.
/// </summary>
public class GAEmptyLogger : IGALogger {
   #region IGALogger

   public GAEmptyLogger()
   {

   }

   public void log(string data)
   {
   }

   public void logStartRequest(string url)
   {
   }

   public void logSuccessfulRequest(string url)
   {
   }

   public void logFailedRequest(string url, string error)
   {
   }

   #endregion
}
