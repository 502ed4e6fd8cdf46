/// <summary>
/// Base handler whose virtual hooks do nothing unless a subclass overrides them.
/// </summary>
public abstract class IHandler
{
   public virtual void DoSomethingUI()
   {
   }

   public virtual void SetLogLevel(int iLogLevel)
   {
   }
}
