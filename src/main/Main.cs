/*
 * Application entry point. The constructor registers this instance. OnCreate starts the native
 * plugin, launches streaming data coroutines, sets a 240x280 viewport, shows the boot form and
 * loads soft key and text tables from record 1. OnUpdate runs the form manager each frame, counts
 * down the jingle and turns exceptions into a dialog, an error log in the system save, and
 * termination once no forms remain. The static jingle fields are shared between SetJingle and
 * OnUpdate.
 */
using System;

using bririlin.common.cfg;
using bririlin.unity.io;
using bririlin.unity.network;
using bririlin.unity.ui;
using bririlin.unity.util;

using form;
using data;
using main;

// エントリ
namespace main
{	
    public class Main : IApplication
	{

		public Main () : base() {
			Init(this);
		}
		
        // ジングル
        public static SoundBase jingle_ = null;
        /// <summary>
        /// Counts OnUpdate frames, after the jingle has stopped, before it is cleared.
        /// </summary>
        public static int jingleWait_;

        internal AppData apdat_;
		
		// Return Main instance.
		new public static Main GetInstance() {
			return (Main)IApplication.GetCurrentApp();
		}
		
		// Create.
        protected override void OnCreate()
        {
			base.OnCreate();

			native.AppPlugin.Init(Language.Get(), Config.PRINT, Config.BASE64_PUBLIC_KEY);
			
			// グローバルスクリプトが出現する
			Starter.CreateGlobalScript();
			
			// ストリーミング部品呼び出し

			data.StreamingData sdata = data.StreamingData.GetInstance();

            StartCoroutine(sdata.LoadBanWordData());
			StartCoroutine(Assets.Scripts.data.MonkeyForBanhao.GetInstance().FirstTimeCopyStorage());
			
			SetViewport(240, 280);
			AppData apdat = AppData.GetInstance();
			Canvas canvas = Canvas.GetInstance();
			canvas.SetBackground(Graphics.GetColorOfRGB(0, 0, 0));
			form.FormManager fomana = form.FormManager.GetInstance();
			canvas.SetDisplayCurrent(this);
			// The boot form is made current before the text tables below are loaded.
			fomana.ChangeCurrentForm(apdat.frmBoot_, false);


			JarInflater streamCommon = null;
			try {
				String[] t = null;
				String[][] lt = null;
				// Each line of softkey.txt and text.txt becomes a row split on tabs. A file that
				// is not found leaves its table unset, and any exception is only logged; finally
				// closes the archive either way.
				streamCommon = new JarInflater(RecordStore.ReadRecord(1, 0));
				t = StringUtil.LoadStringArray(streamCommon, "softkey.txt");
				if (t != null) {
					lt = new String[t.Length][];
					for (int i = 0; i < lt.Length; ++i) {
						lt[i] = StringUtil.Split(t[i], "\t", false, false, false);
					}
					Language.SetSoftLabelTable(lt);
				}
				t = StringUtil.LoadStringArray(streamCommon, "text.txt");
				if (t != null) {
					lt = new String[t.Length][];
					for (int i = 0; i < lt.Length; ++i) {
						// Literal backslash-n sequences become real newlines before splitting.
						t[i] = StringUtil.Replace(t[i], "\\n", "\n"); 
						lt[i] = StringUtil.Split(t[i], "\t", false, false, false);
					}
					Language.SetTextTable(lt);
				}
			} catch (System.Exception e) {
				if (Config.PRINT) Log.Info(e);
			} finally {
				if (streamCommon != null) streamCommon.Close();
			}

        }
		

		
		// 手続き実行
	    protected override void OnUpdate() {
			
			AppData apdat = AppData.GetInstance();
			Canvas canvas = Canvas.GetInstance();
			form.FormManager fomana = form.FormManager.GetInstance();
			
			try {
                // Reset to 20 each frame before the overrides below, so an override lasts only
                // while its flag or key holds.
                fomana.SetTargetFps(20);
                fomana.Execute();
                UnityEngine.QualitySettings.vSyncCount = 0;


                if (jingle_ != null)
                {
                    // States 3 and 0 count as stopped. Because the post-decrement checks 20, 19 …
                    // 0, a wait of 20 clears the jingle on the 21st stopped frame, and
                    // SetJingle(null) restores the volume.
                    if (jingle_.GetState() == 3 || jingle_.GetState() == 0)
                    {
                        if (jingleWait_-- <= 0)
                        {
                            Main.SetJingle(null);
                        }
                    }
                }
				if ( Config.FPS_UNLIMITED ) {
					fomana.SetTargetFps(120);
				}
				if ( Config.DEBUG_FAST && canvas.CheckKeyState(1<<4) ) {
					fomana.SetTargetFps(400);
				}
                if (Config.DEBUG_SLOW && canvas.CheckKeyState(1 << 10))
				{
					fomana.SetTargetFps(2);
				}
				// Unity's frame rate follows whichever target won this frame.
				UnityEngine.Application.targetFrameRate = fomana.GetTargetFps();
			} catch (NotPermitException e) {
				// Shows the exception's DisplayMessage, then clears every form and terminates if
				// none remain.
				Dialog d = new Dialog(0, "確認");
				d.SetText(Language.LT("起動できません。", String.Empty) + "<br>" + e.DisplayMessage);
				d.Show();
				fomana.RemoveAllForms();
				if (fomana.GetFormsNum() == 0) {
					Terminate();
				}
			} catch (System.Exception e) {
				if (Config.PRINT) Log.Info(e);
				
				// Without a loaded save, only a dialog is shown. Otherwise the exception and the
				// current form list are appended to strs[10], trimmed to its last 1024 characters,
				// and a failed SaveSystem is ignored.
				bool sp = false;
				if (apdat.save_ == null) {
                    {
                        Dialog d = new Dialog(0, "ｴﾗｰ");
                        d.SetText("エラーが発生しました。" + (Config.DEBUG ? ("\n" + e) : String.Empty));
                        d.Show();
                    }
					if ((canvas.GetKeypadState() & (1 << 11)) != 0) {
						sp = true;
					}
				} else {
					String fomanastr = String.Empty;
					for (int i = 0; i < fomana.GetFormsNum(); ++i) {
						fomanastr += fomana.GetForm(i) + "\n";
					}
					apdat.sysSave_.strs[10] += e.ToString() + ":" + fomanastr;
					if (apdat.sysSave_.strs[10].Length > 1024) {
						apdat.sysSave_.strs[10] = apdat.sysSave_.strs[10].Substring(apdat.sysSave_.strs[10].Length - 1024);
					}
					try {
						apdat.SaveSystem();
					} catch (System.Exception) {
					}
                    {
                    Dialog d = new Dialog(0, "ｴﾗｰ");
                    d.SetText("エラーが発生しました。" + (Config.DEBUG ? ("\n" + e) : String.Empty));
                    d.Show();
                    }
					if ((canvas.GetKeypadState() & (1 << 11)) != 0) {
						sp = true;
					}
				}

				// Holding key bit 11 swaps the form stack for an SpForm that carries the exception
				// instead of leaving it empty.
				if (sp) {
					fomana.RemoveAllForms();
					fomana.Push(new SpForm(e));
				} else {
					fomana.RemoveAllForms();
				}
				if (fomana.GetFormsNum() == 0) {
					Terminate();
				}
				return;
			}
		}
		
		// 描画
	     protected override void OnDraw() {
            try
            {
                // The static QRCode flag suppresses all form drawing. Draw exceptions are logged
                // without checking Config.PRINT.
                if (!QRCode)
                {
                    form.FormManager fomana = form.FormManager.GetInstance();
                    fomana.OnDraw();
                }
            }
            catch (System.Exception e)
            {
                Log.Info(e);
            }
		}
		
		// 再開
		 protected override void OnResume() {
		}
		
		// 停止
		 protected override void OnSuspend() {
			analytics.AnalyticsTracker.DispatchPageView();
		}
		
		// 破棄
		 protected override void OnDestroy() {
			native.AppPlugin.Finish();
		}
		
		// BGMを演奏する
		static public void SetJingle(SoundBase sound, int wait = 20) {
			// A null sound restores channel 0 to sysSave_.ints[3] * 51 (3 gives 153); any other
			// sound mutes channel 0 while it plays.
			AppData apdat = AppData.GetInstance();
			SoundPlayer player = bririlin.unity.ui.SoundPlayer.GetInstance();
			jingle_ = sound;
            jingleWait_ = wait;
			if (jingle_ == null) {
				SoundPlayer.GetInstance().SetVolume(0, (int)apdat.sysSave_.ints[3] * 51);
			} else {
				SoundPlayer.GetInstance().SetVolume(0, 0);
			}
		}
		
		
		// BGMを取得
		static public SoundBase GetJingle() {
			return jingle_;
		}
		
		public override bririlin.unity.form.FormManagerBase GetFormManager() {
			return form.FormManager.GetInstance();
		}

        public static bool QRCode;
	}
}
