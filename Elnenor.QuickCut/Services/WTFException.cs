/*
 * Exception type that adds nothing to its base Exception.
 */
using System;

namespace Elnenor.QuickCut.Services {
    public class WTFException : Exception  {
    }
}
