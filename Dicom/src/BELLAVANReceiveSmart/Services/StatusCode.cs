namespace Dicom.BELLAVANReceiveSmart.Services
{
    //only handles handled status codes from web service call
    public static class StatusCode
    {
        public const int Success = 0;
        public const int Failure = 1;

        public static string[] Misdirected = new string[] {"205", "206"};

    }
}
