namespace CommLibs.Common
{
    /// <summary>
    /// A driver feature that is on (1) or off (0), through CommFunc. Any other CurrentState means
    /// the driver gave no answer.
    /// </summary>
    public abstract class DriverSwitch : ISupport
    {
        public const uint OFF = 0;
        public const uint ON = 1;
        public const uint UNKNOWN = 0xFF;
        private readonly string feature;

        protected DriverSwitch(string feature)
        {
            this.feature = feature;
        }

        public virtual bool IsSupport()
        {
            return DllInvoke.IsFeatureSupport(feature);
        }

        public uint CurrentState
        {
            get { return ReadState(feature); }
        }

        /// <summary>A driver value; UNKNOWN when the driver gives no answer.</summary>
        internal static uint ReadState(string feature)
        {
            uint state = UNKNOWN;
            return DllInvoke.GetFeatureState(feature, ref state) ? state : UNKNOWN;
        }

        /// <summary>Sets a state; false when the feature is unsupported or the driver refuses.</summary>
        protected bool Set(uint state)
        {
            return IsSupport() && DllInvoke.SetFeatureState(feature, state);
        }

        /// <summary>Turns on from off and off from on; false from any other state.</summary>
        public bool OnOff()
        {
            uint state = CurrentState;
            if (state == ON)
                return Set(OFF);
            if (state == OFF)
                return Set(ON);
            return false;
        }
    }
}
