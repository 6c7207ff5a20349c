/*
 * Plain data holders: a sequence id plus a list of id and text string pairs.
 */
using System.Collections.Generic;

public class StringDictionary
{
    public ulong SequenceId { get; set; }
    public List<StringEntity> TextList { get; set; }
}

public class StringEntity
{
    public string Id { get; set; }
    public string Text { get; set; }
}
