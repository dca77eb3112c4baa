using ObdaNor.Model;

namespace ObdaNor
{
    /// <summary>What the program shares between its page objects: the start data with the task thread.</summary>
    public class PublicData
    {
        private static PublicData publicData;

        public static PublicData Instance
        {
            get { return publicData ?? (publicData = new PublicData()); }
        }

        public FastAppInitData InitData { get; set; }

        private PublicData()
        {
        }
    }
}
