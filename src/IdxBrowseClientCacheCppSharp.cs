/*
 * Wraps a native browse client cache so that managed code can send an XML request and get back an
 * XML reply. The constructor creates the native object, Browse and SetTimeout pass its pointer to
 * native calls, and the finalizer deletes it. Browse receives a native buffer and its byte length.
 * It converts the buffer from UTF-8 into a managed string and then hands the buffer back to the
 * native side for deletion.
 */
using System;
using System.Linq;

namespace AppMgrCppSharp
{
    public class IdxBrowseClientCacheCppSharp
    {
        private IntPtr m_IdxBrowseClientCachePtr;

        public IdxBrowseClientCacheCppSharp()
        {
            if (Util.IsWindows())
                m_IdxBrowseClientCachePtr = IdxBrowseClientCache_Win.createIdxBrowseClientCacheObj();
            else
                m_IdxBrowseClientCachePtr = IdxBrowseClientCache_Nix.createIdxBrowseClientCacheObj();
        }

        ~IdxBrowseClientCacheCppSharp()
        {
            if (Util.IsWindows())
                IdxBrowseClientCache_Win.deleteIdxBrowseClientCacheObj(m_IdxBrowseClientCachePtr);
            else
                IdxBrowseClientCache_Nix.deleteIdxBrowseClientCacheObj(m_IdxBrowseClientCachePtr);
        }

        public int Browse(string xmlInput, ref string xmlOutput)
        {
            // outSize receives the byte length of the returned buffer and retVal the native
            // status; both start at zero, and the native call fills them in.
            uint outSize = 0;
            int retVal = 0;

            // Get the xmlOutput from the pointer that is returned
            IntPtr retOutput;

            if (Util.IsWindows())
            {
                retOutput = IdxBrowseClientCache_Win.IdxBrowseClientCache_Browse(m_IdxBrowseClientCachePtr, xmlInput, ref retVal, ref outSize);
            }
            else
                retOutput = IdxBrowseClientCache_Nix.IdxBrowseClientCache_Browse(m_IdxBrowseClientCachePtr, xmlInput, ref retVal, ref outSize);

            // When retVal is nonzero, xmlOutput keeps whatever value the caller passed in.
            if (retVal == 0) // Heap is only allocated if retVal is 0
                xmlOutput = Util.UTF8PtrToManagedStr(retOutput, outSize);

            // Calles delete [] retOutput;
            // Need to keep alive before we delete retOutput
            GC.KeepAlive(this);
            if (Util.IsWindows())
            {
                IdxBrowseClientCache_Win.delete_browse_output(retOutput);
            }
            else
            {
                IdxBrowseClientCache_Nix.delete_browse_output(retOutput);
            }
            return retVal;
        }

        /// <summary>
        /// timeout is passed through unchanged, with no checks on this side.
        /// </summary>
        public void SetTimeout(int timeout)
        {
            if (Util.IsWindows())
                IdxBrowseClientCache_Win.IdxBrowseClientCache_SetTimeout(m_IdxBrowseClientCachePtr, timeout);
            else
                IdxBrowseClientCache_Nix.IdxBrowseClientCache_SetTimeout(m_IdxBrowseClientCachePtr, timeout);

            GC.KeepAlive(this);
        }
    }
}
