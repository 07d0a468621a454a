/*
 * Event data that holds a profile's parameters and a template curve. Both are set once in the
 * constructor through private setters. The parameters are stored as the result of
 * param.Duplicate(), and the template is kept as passed.
 */
using System;

namespace EvroTra.Geometry
{
    public class RingWizardEventArgs : EventArgs
    {
        public RingWizardEventArgs( EvroTra.Objects.DynamicProfile.ProfileParameters param, ProfileTemplateCurve template )
        {
            this.Parameters = param.Duplicate();
            this.Template = template;
        }

        ProfileTemplateCurve _template;
        public ProfileTemplateCurve Template
        {
            get { return _template; }
            private set{ _template = value; }
        }

        EvroTra.Objects.DynamicProfile.ProfileParameters _parameters;
        public EvroTra.Objects.DynamicProfile.ProfileParameters Parameters
        {
            get{ return _parameters; }
            private set{ _parameters = value; }
        }
    }
}
