using java.io;
using bririlin.unity.util;

namespace game
{
	/** 待ってから続きを実行するスクリプト. */
	public class DelayEvent
	{
		/** スクリプトのID (AppData.GetDelayId). */
		public int delayId_;

		/** 再開する命令の位置. */
		public int line_;

		/** 残りフレーム. */
		public int wait_;

		/** 再開する時刻 (-1 = 待ち時間のみ). */
		public int hour_;

		/** 再開時の save_.ints[9]. */
		public int rideChara_;

		/** 文字列引数. */
		public string args_;

		/** 整数引数. */
		public int[] argi_;

		public DelayEvent()
		{
		}

		public DelayEvent(int delayId, int line, int wait, int hour, int rideChara, string args, int[] argi)
		{
			delayId_ = delayId;
			line_ = line;
			wait_ = wait;
			hour_ = hour;
			rideChara_ = rideChara;
			args_ = args;
			argi_ = argi;
		}

		/** 読み込み. */
		public void Deserialize(InputStream stream)
		{
			delayId_ = StreamUtil.ReadInt(stream);
			line_ = StreamUtil.ReadInt(stream);
			wait_ = StreamUtil.ReadInt(stream);
			hour_ = StreamUtil.ReadInt(stream);
			rideChara_ = StreamUtil.ReadInt(stream);
			args_ = StreamUtil.ReadString(stream);
			int num = StreamUtil.ReadInt(stream);
			argi_ = null;
			if (num != -1) {
				argi_ = new int[num];
				for (int i = 0; i < num; i++) {
					argi_[i] = StreamUtil.ReadInt(stream);
				}
			}
		}

		/** 保存. */
		public void Serialize(OutputStream os)
		{
			StreamUtil.WriteInt(os, delayId_);
			StreamUtil.WriteInt(os, line_);
			StreamUtil.WriteInt(os, wait_);
			StreamUtil.WriteInt(os, hour_);
			StreamUtil.WriteInt(os, rideChara_);
			StreamUtil.WriteString(os, args_);
			StreamUtil.WriteInt(os, argi_ == null ? -1 : argi_.Length);
			for (int i = 0; argi_ != null && i < argi_.Length; i++) {
				StreamUtil.WriteInt(os, argi_[i]);
			}
		}
	}
}
