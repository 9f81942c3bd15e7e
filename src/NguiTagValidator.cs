/*
 * Strips NGUI markup tags out of text. OmitTags runs the individual removers in a fixed order:
 * colour codes, bold, italic, underline, sub/sup, then url links. The simple tag removers use
 * plain string replacement and return null or empty text unchanged. Colour tags are found by
 * splitting on brackets and keeping the pieces that Color.TryParseHexString accepts, and the link
 * remover uses a regular expression that keeps the link text. Every member is static and the
 * constructor is private, so the class is never instantiated.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// NGUIタグをチェックして除去するクラス
/// </summary>
public class NguiTagValidator
{
    private static char ColorcodeStartChar = '[';
    private static char ColorcodeEndChar = ']';
    private static string ColorcodeEndTag = "[-]";
    private static string BoldStartTag = "[b]";
    private static string BoldEndTag = "[/b]";
    private static string ItalicStartTag = "[i]";
    private static string ItalicEndTag = "[/i]";
    private static string UnderlineStartTag = "[u]";
    private static string UnderlineEndTag = "[/u]";
    private static string SubscriptStartTag1 = "[sub]";
    private static string SubscriptEndTag1 = "[/sub]";
    private static string SubScriptStartTag2 = "[sup]";
    private static string SubScriptEndTag2 = "[/sup]";
    /// <summary>
    /// The captured group is the text between the url opening tag and the last [/url], because .*
    /// is greedy. For example "[url=a]go[/url]" becomes "go", while "[url=a]x[/url] y[/url]"
    /// becomes "x[/url] y".
    /// </summary>
    private static string HyperlinkTag = @"\[url=.*?\](.*)\[\/url\]"; // urlタグ全体

    private NguiTagValidator() { }

    /// <summary>
    /// NGUIで使用できる全ての装飾タグの除去
    /// </summary>
    public static string OmitTags(string text)
    {
        // Each step works on the previous step's result; every remover also copes with null and
        // empty text.
        text = OmitColorcodeTag(text);
        text = OmitBoldTag(text);
        text = OmitItalicTag(text);
        text = OmitUnderLineTag(text);
        text = OmitSubscriptTag(text);
        text = OmitHyperlinkTag(text);

        return text;
    }

    /// <summary>
    /// カラーコードタグの除去
    /// </summary>
    public static string OmitColorcodeTag(string text)
    {
        string[] outColorcodes = null;
        if (TryGetColorcodes(text, out outColorcodes))
        {
            foreach (var colorcode in outColorcodes)
            {
                // Replace removes every occurrence, so a colour that appears several times needs
                // only one entry.
                text = text.Replace(colorcode, string.Empty);
            }

            // The closing [-] is removed only when at least one colour tag was found. Text that
            // contains only "[-]" keeps it.
            text = text.Replace(ColorcodeEndTag, string.Empty);
        }
        return text;
    }

    /// <summary>
    /// 太字タグの除去
    /// </summary>
    public static string OmitBoldTag(string text)
    {
        // End tags are removed only when a start tag is present. For example "a[/b]" is returned
        // unchanged, but "[b]a[/b]" becomes "a". The italic and underline removers below follow
        // the same rule.
        if (string.IsNullOrEmpty(text) || text.IndexOf(BoldStartTag) < 0)
        {
            return text;
        }

        text = text.Replace(BoldStartTag, string.Empty).
            Replace(BoldEndTag, string.Empty);
        return text;
    }

    /// <summary>
    /// 斜体タグの除去
    /// </summary>
    public static string OmitItalicTag(string text)
    {
        if (string.IsNullOrEmpty(text) || text.IndexOf(ItalicStartTag) < 0)
        {
            return text;
        }

        text = text.Replace(ItalicStartTag, string.Empty).
            Replace(ItalicEndTag, string.Empty);
        return text;
    }

    /// <summary>
    /// 下線タグの除去
    /// </summary>
    public static string OmitUnderLineTag(string text)
    {
        if (string.IsNullOrEmpty(text) || text.IndexOf(UnderlineStartTag) < 0)
        {
            return text;
        }

        text = text.Replace(UnderlineStartTag, string.Empty).
            Replace(UnderlineEndTag, string.Empty);
        return text;
    }

    /// <summary>
    /// 添字
    /// </summary>
    public static string OmitSubscriptTag(string text)
    {
        // Finding either start tag is enough for all four sub and sup tags to be removed.
        if (string.IsNullOrEmpty(text) || (text.IndexOf(SubscriptStartTag1) < 0 && text.IndexOf(SubScriptStartTag2) < 0))
        {
            return text;
        }

        text = text.Replace(SubscriptStartTag1, string.Empty).
            Replace(SubscriptEndTag1, string.Empty).
            Replace(SubScriptStartTag2, string.Empty).
            Replace(SubScriptEndTag2, string.Empty);
        return text;
    }

    /// <summary>
    /// ハイパーリンクの除去
    /// </summary>
    public static string OmitHyperlinkTag(string text)
    {
        // 単純に[url=http:hogehoge][/url]を置き換えると、ユーザが入力した「[/url]」が表示できないし、urlタグ以外を置き換えてしまう
        // この２つを防ぐために、正規表現で対象の文字列のみ置き換える
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }

        // The match ignores case, so "[URL=x]t[/URL]" becomes "t" as well.
        text = Regex.Replace(text, HyperlinkTag, "$1", RegexOptions.IgnoreCase);

        return text;
    }

    /// <summary>
    /// 文字列からカラーコードタグの解析
    /// </summary>
    private static bool TryGetColorcodes(string text, out string[] colorcodes)
    {
        // Splits on both bracket characters and keeps each piece that parses as a hex colour,
        // rebuilt with its brackets. For example "a[ff0000]b[-]" splits into "a", "ff0000", "b",
        // "-" and "". Pieces outside brackets are tested too, but once rebuilt as "[piece]" they
        // match only text that really has those brackets, so the Replace calls leave the text
        // alone for them.
        colorcodes = null;

        if (string.IsNullOrEmpty(text))
        {
            return false;
        }

        // [,]自体が存在しないなら
        if (text.IndexOf(ColorcodeStartChar) < 0 || text.IndexOf(ColorcodeEndChar) < 0)
        {
            return false;
        }

        // [,]で文字列を区切る
        string[] value1 = text.Split(new char[] { ColorcodeStartChar, ColorcodeEndChar });

        // [,]に囲まれた文字列のリスト
        List<string> nguiColorcodeTags = new List<string>();
        // The initial value is only an out target for TryParseHexString, and the parsed colour is
        // not used.
        Color convColor = Color.black;
        // 取得した文字列をループ
        foreach (var val in value1)
        {
            // 16進RGB文字列かチェック
            if (Color.TryParseHexString(val, out convColor))
            {
                // []に囲まれた16進文字列を登録
                // TryGetColorから取得できるのは16進文字列のみで[,]の情報がないため、後で削除するための文字列を作って登録しておく
                nguiColorcodeTags.Add(string.Format("{0}{1}{2}", NguiTagValidator.ColorcodeStartChar, val, NguiTagValidator.ColorcodeEndChar));
            }
        }

        // Returns false when no piece parsed as a colour, so OmitColorcodeTag returns the text as
        // it is, including any [-].
        if (nguiColorcodeTags.Count == 0)
        {
            return false;
        }

        colorcodes = nguiColorcodeTags.ToArray();

        return true;
    }
}
