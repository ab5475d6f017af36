/// <summary>
/// Wrapper holding a single FAQData under the field name faqData.
/// </summary>
public class FAQDataDownload
{
    public FAQData faqData;
}
