/*
 * Read-only wrapper over a PersonPresent. Name and amount come from the caption content and reason
 * from the present's title. Date is the creation time formatted as elapsed time, and Contents is
 * the full content list. Equality is not overridden, so the command's removal of opened presents
 * matches instances by reference.
 */
using Peldaria;
using System.Collections.Generic;

public class PresentItemInfo
{
    public PresentItemInfo(PersonPresent personPresent)
    {
        PresentInfo = personPresent;
    }

    public PersonPresent PresentInfo { get; private set; }

    public int PresentID 
    {
        get
        {
            return PresentInfo.id;
        }
    }

    public string Name
    {
        get
        {
            return PresentInfo.CaptionContent.Title;
        }
    }

    public string Date
    {
        get
        {
            return DateUtil.ToElapsedTimeFormat(this.PresentInfo.created_at);
        }
    }

    public string Reason
    {
        get
        {
            return PresentInfo.Title;
        }
    }

    public int Amount
    {
        get
        {
            return PresentInfo.CaptionContent.ContentAmount;
        }
    }

    public IncentiveContent CaptionContent
    {
        get
        {
            return PresentInfo.CaptionContent;
        }
    }

    public List<IncentiveContent> Contents
    {
        get
        {
            return PresentInfo.content_list;
        }
    }
}
