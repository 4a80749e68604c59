/*
 * Part of DolphinNative; constructing it immediately calls initNative with the given init type and
 * JSON config string.
 */
using UnityEngine;
using IIPSMobile;

namespace GCloud.Dolphin
{
    public partial class DolphinNative
    {
        private UnityOnMessage unityMessage = null;

        public DolphinNative(UpdateInitType initType, string configInJson)
        {
            initNative(initType, configInJson);
        }

    }

}
