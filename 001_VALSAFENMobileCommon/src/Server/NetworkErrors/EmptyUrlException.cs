/*
 * Marks a request whose URL was empty; EmptyUrlErrorHandler matches it as InnerException.
 */
using System;

namespace VALSAFEN.Mobile.Common.Server.NetworkErrors
{
  public class EmptyUrlException : Exception
  {
  }
}
