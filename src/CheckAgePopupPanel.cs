/*
 * Reads a birth year and month from two input fields and turns them into an age. On a valid age it
 * stores the age, year and month in Global and then confirms. On invalid input it shows the error
 * text and keeps the popup open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CheckAgePopupPanel : BasePopup
{
	public InputField yearInputField;
	public InputField monthInputField;
	public GameObject errorInputTextObject;

	private int m_BirthYear = 0;
	private int m_BirthMonth = 0;

	void OnEnable()
	{
		errorInputTextObject.SetActive(false);
	}

	public override void OnConfirmEvent()
	{
		int age = GetAge();
		// GetAge returns either -1 or a value from 1 to 150. So the error shows exactly when
		// confirming is refused.
		errorInputTextObject.SetActive((age < 0) ? true : false);

		if (age > 0)
		{
			Global.Instance.buyerAge = age;
			Global.Instance.buyerBirthYear = m_BirthYear;
			Global.Instance.buyerBirthMonth = m_BirthMonth;

			base.OnConfirmEvent();
		}
	}

	private int GetAge()
	{
		DateTime todayDateTime = DateTime.Today;

		int birthYear = 0;
		int birthMonth = 0;

		if(int.TryParse(yearInputField.text, out birthYear) == false)
		{
			return -1;
		}

		// The year must be between 1 and the current year.
		if(birthYear <= 0 || birthYear > todayDateTime.Year)
		{
			return -1;
		}

		if (int.TryParse(monthInputField.text, out birthMonth) == false)
		{
			return -1;
		}

		if(birthMonth <= 0 || birthMonth > 12)
		{
			return -1;
		}

		// The age is measured from the first day of the birth month. Any result outside 1 to 150
		// is rejected.
		int age = Utils.GetAge(new DateTime(birthYear, birthMonth, 1));

		if(age > 150 || age <= 0)
		{
			return -1;
		}

		// These are stored only once every check has passed.
		m_BirthYear = birthYear;
		m_BirthMonth = birthMonth;

		return age;
	}
}
