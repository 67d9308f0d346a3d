namespace Jaldelio.NDigitSign
{
    public class TSAClient
    {
    }
}
