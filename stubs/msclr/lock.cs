/*
 * Stand-in for the C++/CLI support library's msclr::lock (msclr/lock.h): holds a Monitor on an
 * object for the lifetime of a using block: the constructor enters it and Dispose leaves it.
 */
using System;
using System.Threading;

namespace msclr
{
   internal sealed class @lock : IDisposable
   {
      private object m_gObject;

      public @lock(object gObject)
      {
         Monitor.Enter(gObject);
         m_gObject = gObject;
      }

      public void Dispose()
      {
         Monitor.Exit(m_gObject);
      }
   }
}
