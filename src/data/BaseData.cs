namespace data {
	public class BaseData {
		public virtual int GetTiming() { return 0; }
		public virtual bool CheckTerm() { return false; }
		public virtual bool CheckNotFind() { return false; }
	}
}
