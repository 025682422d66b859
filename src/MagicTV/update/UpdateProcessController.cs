/*
 * Runs the content update. prepare readies the server, file-info, cache, device, load-screen and
 * connectivity components, then records the Wi-Fi state, current revision and user agent. Play
 * asks the server for an update; the answer is committed as the new revision, marked files may be
 * deleted, and uncached bundles go to the cache manager. Progress is split by weights: 0.05 for
 * the server answer, 0.05 for device info and 0.9 for the cache. The success, error and no-update
 * paths all finish through EndProcess. Device token events are also relayed to the server.
 */
using UnityEngine;
using MagicTV.globals.events;
using MagicTV.vo;
using MagicTV.utils;
using MagicTV.abstracts.comm;
using ARM.utils.request;
using ARM.abstracts;
using ARM.abstracts.internet;
using ARM.components;
using MagicTV.abstracts.device;
using MagicTV.abstracts.screens;


namespace MagicTV.update
{
	/// <summary>
	/// Processo de atualização.
	/// 
	/// 1. Pede ao servidor a revisão atual e salva no configDevice.
	/// 2. Apaga os arquivos marcados para exclusão, se configurado.
	/// 3. Baixa para o cache os arquivos da revisão que ainda não foram baixados.
	/// 4. Salva no configDevice.
	/// </summary>
	public class UpdateProcessController: ProgressEventsAbstract
	{
		
		public ServerCommunicationAbstract serverCommunication;
		public DeviceFileInfoAbstract deviceFileInfo;
		public DeviceInfoAbstract deviceInfo;
		public DeviceCacheFileManagerAbstract cacheManager;
		public LoadScreenAbstract loadScreen;
		public InternetInfoAbstract internetInfo;
		
		private GroupComponentsManager groupComponent;

		private ResultRevisionVO _resultInfoToSave;
		protected bool _serverCommRunning;
		private string _tokenToSave;
		
		public float progressCacheWeight = 0.9f;
		public float progressUpdateWeight = 0.05f;
		public float progressDeviceInfoWeight = 0.05f;
		
		private bool _initing;
		public override void prepare()
		{
			
			// _initing is never cleared here, so only the first call builds the group and
			// continues.
			if(_initing)
				return;
			
			_initing = true;
			_currentProgress = 0f;
			
			
			groupComponent = new GroupComponentsManager();
			groupComponent.SetComponents(
				
				serverCommunication, 
				deviceFileInfo,
				cacheManager,
				deviceInfo,
				loadScreen,
				internetInfo
				
			);
			
			// Set before caching starts, so the cache manager's weighted progress covers its 0.9
			// share of the total.
			cacheManager.weight = progressCacheWeight;
			
			
			if(!groupComponent.isComponentIsReady())
			{
				groupComponent.AddCompoentIsReadyEventHandler(this.prepareInitialData);
				groupComponent.prepare();
				return;
			}
			
			prepareInitialData();
			
		}
		
		private void hideProgress()
		{
			loadScreen.hide();
		}
		private void showProgress(float progress)
		{
			loadScreen.setPercentLoaded(progress);
			
		}
		
		
		protected void prepareInitialData()
		{
			if(loadScreen != null)
			{
				// Progress and completion reach the load screen only when one is assigned.
				AddProgressEventhandler (showProgress);
				AddCompleteEventhandler(hideProgress);
			}

			// The shared flag is reset on every prepare and then set from the current connection.
			InternetInfoAbstract.isWifi = false;
			if(internetInfo.hasWifi())
			{
				InternetInfoAbstract.isWifi = true;
			}

			ResultRevisionVO revisionInfo = deviceFileInfo.getCurrentRevision();
			// NO_REVISION is used when the device has no saved revision.
			globals.AppRoot.revision = revisionInfo != null ? revisionInfo.revision : globals.AppRoot.NO_REVISION;



			globals.AppRoot.user_agent = deviceInfo.GetUserAgent();



			RaiseComponentIsReady();
			
			
			
		}


		
		public override void Play()
		{
			
			// When the component is not ready, Play runs again through the ready event after
			// prepare; the handler is removed below so later readiness does not restart it.
			if(!isComponentIsReady())
			{
				AddCompoentIsReadyEventHandler(this.Play);
				prepare();
				return;
			}

			// Only one server request runs at a time; either response handler clears this flag.
			if(_serverCommRunning)
				return;

			RemoveCompoentIsReadyEventHandler (this.Play);
			
			_serverCommRunning = true;
			// Removing before adding keeps a single subscription across repeated Play calls.
			DeviceEvents.GetInstance()._onSendTokenToServer -= sendTokenToServer;
			DeviceEvents.GetInstance()._onSendTokenToServer += sendTokenToServer;
			
			Notification.MagicTVNotificationManager.Instance.Play();
			
			RaiseProgress(_currentProgress);

			serverCommunication.AddUpdateRequestCompleteEventHandler(UpdateRequestEventHandler);
			serverCommunication.AddUpdateRequestErrorEventHandler(UpdateErrorEventHandler);
			
			serverCommunication.RequestUpdate();
			
			
		}

		/// <summary>
		/// Envio do Token para o servidor.
		/// </summary>
		/// <param name="value">Value.</param>
		private void sendTokenToServer(string value){
			_tokenToSave = value;
			// When the server is not ready, sending waits for readiness. A newer token arriving in
			// the meantime overwrites _tokenToSave.
			if(!serverCommunication.isComponentIsReady())
			{
				serverCommunication.AddCompoentIsReadyEventHandler(this.doSendTokenToServer);
				
			}else{
				doSendTokenToServer();
			}
			
		}
		
		private void doSendTokenToServer()
		{
			serverCommunication.onTokenRequestComplete += this.tokenSaved;
			serverCommunication.sendToken(_tokenToSave);
		}
		
		
		private void tokenSaved(bool success)
		{
			if(success)
				DeviceEvents.GetInstance().RaiseTokenSavedIntoServer(_tokenToSave);
			
		}

		
		protected void UpdateRequestEventHandler(RevisionInfoVO resultInfo)
		{
			if(resultInfo == null)//Check de segurança. Não é pra ser null. 
			{
				UnityEngine.Debug.LogWarning("ResultInfo is null");
				EndProcess();
				return;
			}
			
			// The server answer brings the total to 0.05.
			_currentProgress = progressUpdateWeight;
			RaiseProgress(_currentProgress);
			
			serverCommunication.RemoveUpdateRequestCompleteEventHandler(UpdateRequestEventHandler);
			_serverCommRunning = false;
			
			StartMobileProcess(resultInfo);
		}
		
		
		protected void StartMobileProcess(RevisionInfoVO resultInfo)
		{
			if(resultInfo == null)
			{
				EndProcess();
				return;
			}
			
			// A null result means there is no update.
			if(resultInfo.result == null)//Nao tem atualizacao.
			{
				EndProcess();
				return;
			}
			
			ReturnDataVO returnData = deviceFileInfo.commit(resultInfo.result);
			
			// A failed commit is only logged, and the process continues.
			if(!returnData.success)
			{
				
				globals.events.AppRootEvents.LogError("U  UpdateProcessController.UpdateRequestEventHandler","Erro ao salvar a revisão:"+returnData.message);
			}


			
			if(deleteImmediately)
				deleteFiles();


			
			_resultInfoToSave = deviceFileInfo.getUncachedRevision();

			// With nothing left uncached, the process ends without showing the load screen.
			if(_resultInfoToSave == null || _resultInfoToSave.bundles.Length == 0)
			{
				EndProcess();
				return;
			}
			
			// With the default weights, this is 0.05 + 0.05 = 0.10.
			_currentProgress = progressUpdateWeight + progressDeviceInfoWeight;
			RaiseProgress(_currentProgress);
			
			StartDownloadProcess();
		}

		private void commitPin(string pin)
		{
			if(DeviceInfo.Instance != null)
			{
				string currentPin = DeviceInfo.Instance.getPin();
				// A pin already stored is kept; only an empty or null one is replaced.
				if(currentPin == null || currentPin == string.Empty)
					DeviceInfo.Instance.setPin(pin);
			}
		}

		private void deleteFiles(){
			UrlInfoVO[] filesToDelete = deviceFileInfo.getUrlInfoVOToDelete();
			
			if(filesToDelete != null && filesToDelete.Length > 0)
			{
				foreach( UrlInfoVO uInfo in filesToDelete)
				{
					// The file-info record is removed only when the cache deletion succeeds, so
					// failed entries stay listed.
					if(cacheManager.Delete(uInfo).success){
						deviceFileInfo.delete(uInfo);
					}
				}
			}
		}

		protected void StartDownloadProcess()
		{
			ARMDebug.LogTime("UpdateProcessController StartDownloadProcess  ");
			loadScreen.show();

			doStartCacheProcess();
			
		}



		private void doStartCacheProcess()
		{
			ARMDebug.LogTime("UpdateProcessController doStartCacheProcess  ");
			// Removing before adding avoids duplicate handlers if caching starts again.
			cacheManager.RemoveCompleteEventhandler (cacheCompleteEventHandler);
			cacheManager.RemoveProgressEventhandler(cacheProgressEventHandler);
			cacheManager.AddCompleteEventhandler (cacheCompleteEventHandler);
			cacheManager.AddProgressEventhandler(cacheProgressEventHandler);
			cacheManager.SetFileList(_resultInfoToSave);
			cacheManager.StartCache();
		}
		
		protected void cacheCompleteEventHandler()
		{
			
			UnityEngine.Debug.LogWarning("U UpdateProgressController . cacheCompleteEventHandler ");
			deviceFileInfo.Save ();
			RaiseCompleteAndTotalProgress();
			EndProcess();
		}
		protected void cacheProgressEventHandler(float subTotal)
		{
			// subTotal is unused. The cache manager's weighted progress is added to the 0.10
			// already reached.
			_currentProgress = progressUpdateWeight + progressDeviceInfoWeight + cacheManager.GetCurrentProgressWithWeight();
			
			RaiseProgress(_currentProgress);
		}
		
		public bool deleteImmediately = false;
		
		
		protected void UpdateErrorEventHandler(string errorMessage)
		{
			serverCommunication.RemoveUpdateRequestErrorEventHandler(UpdateErrorEventHandler);
			
			_serverCommRunning=false;
			// No version is saved after an error: one the ping found newer is asked for again.
			DeviceInfo.Instance.SetCurrentInfoVersionControlId(0);
			EndProcess();
			
		}
		
		
		/// <summary>
		/// Every path ends here: the pin is announced, versions (none after an error) and file info
		/// are saved, progress is forced to 1, then completion is raised.
		/// </summary>
		protected void EndProcess()
		{
			AppRootEvents.GetInstance().GetDevice().RaiseDoPinRecived(DeviceInfo.Instance.getPin());//se o container sair antes do none LoadscreenController pode não receber o pin e qubrar.

			DeviceInfo.Instance.SaveCurrentInfoVersionControlId();
			deviceFileInfo.Save();
			// Progress is forced to 1 on every path that ends here, so the load screen shows full
			// before completion.
			_currentProgress = 1;
			RaiseProgress(_currentProgress);
			
			RaiseComplete();
		}

	}
}
