// Stand-in for the product's registration check, whose real check cannot be had here. It always
// refuses: Success is false unless code sets it, and nothing here ever sets it.
namespace TeldaLix.Managers
{
	public class CheckRegistrationManager
	{
		private bool m_Success = false;

		public bool Success
		{
			get { return m_Success; }
			set { m_Success = value; }
		}
	}
}
