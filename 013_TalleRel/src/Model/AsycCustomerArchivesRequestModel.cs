/*
 * Groups three string parameters, siteid, maxtick and pagesize, that callers fill in; the
 * constructor hands the new instance to InitializeInstance.
 */
using System.Runtime.CompilerServices;

namespace TalleRel.Model
{
    public partial class AsycCustomerArchivesRequestModel
    {
        public string siteid { get; set; }

        public string maxtick { get; set; }

        public string pagesize { get; set; }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public AsycCustomerArchivesRequestModel()
        {
            InitializeInstance(this);
        }
    }
}
