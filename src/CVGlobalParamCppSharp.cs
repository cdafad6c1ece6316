using System;

/**
 * @addtogroup Production_Application_Manager_API
 * @{
 * @file
 */

namespace AppMgrCppSharp
{
    // from https://stackoverflow.com/questions/43368554/how-to-export-c-classes-in-dlls-and-be-able-to-use-it-in-c-sharp

    /*!
     *  @brief Class provide internal interface for saving or getting global parameter in global ini files
     *
     *  This class provide  internal interface for saving or getting global parameter in global ini files
     *
     */
    public class CVGlobalParamCppSharp
    {
        //**************
        //*   Fields
        //**************
    
        private IntPtr m_CVGlobalParamExtern; /// extern pointer to the C++ class


        //**************
        //*   Methods
        //**************
    

        /*!
         * Create CVGlobalParamCppSharp object
         *
         * This method create CVGlobalParamCppSharp object for NIX or Windows OS
         */
        public CVGlobalParamCppSharp()
        {
            // The handle is created once per wrapper object and passed on every call. It must be
            // deleted through the same platform library that created it.
            if (Util.IsWindows())
                m_CVGlobalParamExtern = CVGlobalParam_Win.createCVGlobalParamObject();
            else
                m_CVGlobalParamExtern = CVGlobalParam_Nix.createCVGlobalParamObject();
        }

        /*!
         * Delete CVGlobalParamCppSharp object
         *
         * This method delete CVGlobalParamCppSharp object for NIX or Windows OS
         */
        ~CVGlobalParamCppSharp()
        {
            // The finalizer is the only place the native object is released, so its lifetime
            // follows garbage collection. Each public method therefore pins this with
            // GC.KeepAlive.
            if (Util.IsWindows())
                CVGlobalParam_Win.deleteCVGlobalParamObject(m_CVGlobalParamExtern);
            else
                CVGlobalParam_Nix.deleteCVGlobalParamObject(m_CVGlobalParamExtern);
        }

        /*!
         * Obtain parameter from the global ini file
         *
         * This method obtain a parameter from the global ini file, depends from the OS.
         *
         * @param[in] nameParam is a name of the parameter
         * @param[in,out] valueParam is a parameter value
         *
         * @retval  CV_E_SUCCESS is success
         * @retval  CV_E_PARAMETER_DOESNT_EXIST if parameter doesn't exist
         */
        public int get(string nameParam, ref string valueParam)
        {
            int returnValue = 0;
            uint strSize = 0;

            IntPtr tmpValueParam;

            // The native call fills strSize and returnValue through the refs. A missing parameter
            // shows up in returnValue and does not throw.
            if (Util.IsWindows())
                tmpValueParam = CVGlobalParam_Win.cvGlobalParamGetStringValue(m_CVGlobalParamExtern, //value is Pointer
                                                          nameParam,
                                                          ref strSize,
                                                          ref returnValue);
            else
                tmpValueParam = CVGlobalParam_Nix.cvGlobalParamGetStringValue(m_CVGlobalParamExtern, //value is Pointer 
                                                          nameParam,
                                                          ref strSize,
                                                          ref returnValue);


            // The length reported by the native call is passed along, so the UTF-8 bytes are
            // decoded by count rather than by searching for a terminator.
            valueParam = Util.UTF8PtrToManagedStr(tmpValueParam, strSize);
            // This keeps the object reachable until the native call has finished with the handle.
            // Otherwise the finalizer could delete the C++ object while it is still in use.
            GC.KeepAlive(this);

            if (Util.IsWindows())
            {
                // The returned buffer is allocated natively and must go back through the matching
                // delete call. This runs only after the text has been copied into a managed
                // string.
                CVGlobalParam_Win.cvGlobalParamDeleteOutputStr(tmpValueParam);
            }
            else
            {
                CVGlobalParam_Nix.cvGlobalParamDeleteOutputStr(tmpValueParam);
            }

            return returnValue;
        }

        /*!
         * Save string parameter in the global ini file
         *
         * This method save string parameter in the global ini file, depends from the OS.
         *
         * @param[in] nameParam is a name of the parameter
         * @param[in] valueParam is a parameter value
         *
         * @retval  CV_E_SUCCESS is success
         * @retval  CV_E_READ_ONLY if attempt to change a fixed parameter in ini file
         */
        public int set(string nameParam, string valueParam)
        {
            int returnValue = 0;

            if (Util.IsWindows())
                returnValue = CVGlobalParam_Win.cvGlobalParamSetStringValue(m_CVGlobalParamExtern, nameParam, valueParam);
            else
                returnValue = CVGlobalParam_Nix.cvGlobalParamSetStringValue(m_CVGlobalParamExtern, nameParam, valueParam);

            // Without this the object could be finalized during the native call, because the
            // handle field is the last managed use of this.
            GC.KeepAlive(this);


            return returnValue;
        }



        /*!
         * Obtain integer parameter from the global ini file
         *
         * This method obtain integer parameter from the global ini file, depends from the OS.
         *
         * This parameter can be a decimal or a hexadecimal value format, however it return in int format.
         * For example : if the value is a decimal (123) the value is returned as : 123.
         *               however, if the value is a regular hexadecimal (i.e. 0x101), the value is returned as : 257
         *
         * @param[in] nameParam is a name of the parameter
         * @param[in,out] valueParam is a parameter int value, it can be hexadecial or decimal
         *
         * @retval CV_E_SUCCESS is success
         * @retval CV_E_PARAMETER_DOESNT_EXIST if parameter doesn't exist
         * @retval  CV_E_WRONG_HEX_VALUE if value is a wrong hexadecimal value
         */
        public int get(string nameParam, ref int valueParam)
        {
            int returnValue = 0;

            // The native side parses both decimal and hexadecimal text. For example, "0x101"
            // yields 257, and a bad hex value is reported through the return code.
            if (Util.IsWindows())
                returnValue = CVGlobalParam_Win.cvGlobalParamGetIntValue(m_CVGlobalParamExtern, nameParam, ref valueParam);
            else
                returnValue = CVGlobalParam_Nix.cvGlobalParamGetIntValue(m_CVGlobalParamExtern, nameParam, ref valueParam);

            GC.KeepAlive(this);

            return returnValue;
        }




        /*!
         * Save integer parameter in the global ini file
         *
         * This method save integer parameter in the global ini file, depends from the OS.
         *
         * @param[in] nameParam is a name of the parameter
         * @param[in] valueParam is a parameter value
         *
         * @retval CV_E_SUCCESS is success
         * @retval CV_E_READ_ONLY if attempt to change a fixed parameter in ini file
         */
        public int set(string nameParam, int valueParam)
        {
            int returnValue = 0;

            if (Util.IsWindows())
                returnValue = CVGlobalParam_Win.cvGlobalParamSetIntValue(m_CVGlobalParamExtern, nameParam, valueParam);
            else
                returnValue = CVGlobalParam_Nix.cvGlobalParamSetIntValue(m_CVGlobalParamExtern, nameParam, valueParam);

            GC.KeepAlive(this);

            return returnValue;
        }



        /*!
         * Remove a parameter from the global save ini file.
         *
         * This method removes a parameter from the global ini file, depends from the OS.
         *
         * @param[in] nameParam is a name of the parameter to be removed
         *
         * @retval CV_E_SUCCESS is success
         * @retval CV_E_READ_ONLY if attempts to remove the fixed parameter.
         * @retval CV_E_FILE_NOT_FOUND if the ini file cannot be found.
         */
        public int remove(string nameParam)
        {
            int returnValue = 0;

            if (Util.IsWindows())
                returnValue = CVGlobalParam_Win.cvGlobalParamRemoveKey(m_CVGlobalParamExtern, nameParam);
            else
                returnValue = CVGlobalParam_Nix.cvGlobalParamRemoveKey(m_CVGlobalParamExtern, nameParam);

            GC.KeepAlive(this);

            return returnValue;
        }

    }
}
/** @} */
