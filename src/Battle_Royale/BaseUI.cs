/*
 * A BaseObj whose SetEnabled just shows or hides its GameObject.
 */
namespace Battle_Royale
{
	public class BaseUI : BaseObj
	{
		public void SetEnabled(bool val)
		{
			gameObject.SetActive(val);
		}
	}
}
