/*
 * Serializable holder for FAQ lists: category titles and counts, and entry titles and answers.
 */
using System.Collections.Generic;

[System.Serializable]
public class FAQData
{
    public List<string> catTitle = new List<string>();
    public List<int> catCnt = new List<int>();
    public List<string> title = new List<string>();
    public List<string> answer = new List<string>();

}
