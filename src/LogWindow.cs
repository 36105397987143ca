/*
 * Keeps an in-memory log and shows it one page at a time in an NGUI label, with a page counter.
 * SetLogText appends a timestamped entry and redraws, and ScrollChange turns the scroll bar
 * position into a page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LogWindow : MonoBehaviour
{
	private const int Linesforpage = 20;

	private List<string> _lines = new List<string>();

	private int _page = 1;

	public UILabel LogLabel;

	public UILabel PageLabel;

	public UIScrollBar PageScroll;

	public void SetLogText(string log)
	{
		if (_lines == null)
			_lines = new List<string>();

		// Each entry adds two list items, a coloured timestamp and the text, so a page of 20 items
		// holds 10 entries.
		_lines.Add(string.Format("[205db0]{0}[-]\r\n", DateTime.Now));
		_lines.Add(string.Format("{0} \r\n\r\n", log));
		SetText();
	}

	private void SetText()
	{
		// Page 2 skips the first 20 items and joins the next 20 into one string.
		LogLabel.text = _lines.Skip(Linesforpage*(_page - 1)).Take(Linesforpage).Aggregate(String.Empty, (current, linha) => current + linha);

		// The page count rounds up with integer division: 41 items give 40/20+1 = 3 pages, and an
		// empty log still shows 1.
		PageLabel.text = String.Format("Page : [205db0]{0:0000}[-]/[205db0]{1:0000}[-]", _page, (_lines.Count() - 1)/Linesforpage + 1);
	}

	private void OnEnable()
	{
		SetText();
	}

	public void ScrollChange()
	{
		var countPage = (decimal) ((_lines.Count() - 1)/Linesforpage + 1);
		var valueCurrent = countPage*Convert.ToDecimal(UIProgressBar.current.value);
		// With three pages and the bar at 0.5, the value is 1.5, which truncates to 1, so page 2
		// shows. With the bar at 1, the value is 4, which is clamped to 3.
		_page = Math.Min(Convert.ToInt32(Math.Truncate(valueCurrent)) + 1, Convert.ToInt32(countPage));

		SetText();
	}

	// Use this for initialization
	private void Start()
	{
	}

	private void Close()
	{
		gameObject.SetActive(false);
	}

}
