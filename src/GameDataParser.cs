/*
 * Runs the startup chain that loads a game-data asset bundle and fills GameData.Instance from
 * tab-separated text sheets. StartLoadingSequence starts a chain of callbacks: manifest download,
 * bundle load and parse, player data load, license check, SDK setup and an optional text reload,
 * with the two stored callback fields carrying control from one asynchronous step to the next.
 * Each sheet is split by SplitGrid into a grid indexed [column, row], and each DataParsing_ method
 * reads its cells by position, so a sheet's column order must match the order of the reads.
 * Several parsers write into tables that earlier parsers filled, so the call order in
 * OnDataParsing is a dependency order.
 */
using System.Collections.Generic;
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Scene singleton that owns the pending loading callbacks. It starts coroutines, so its object
/// must be active while a load is in flight.
/// </summary>
public class GameDataParser : SceneSingleton< GameDataParser >
{
    /// <summary>
    /// Number of upgrade slots after the base slot. The weapon parser loops j from 0 to this value
    /// inclusive, so it reads six slot groups from every weapon row.
    /// </summary>
    const int k_UpgradeMax = 5;

    /// <summary>
    /// Final callback of the whole loading sequence. It is held here until OnInitPlatformRelatives
    /// runs at the end of the chain, either directly or after the text table has been reloaded.
    /// </summary>
    AssetBundleLoader.OnDownloadCompleteEvent m_LoadingSequenceCallback;
    /// <summary>
    /// Callback for the bundle parse in progress. DownloadGameData and ReloadTextLanguage both
    /// overwrite it, so only one of them may be pending at a time; starting a second one replaces
    /// the first caller's callback.
    /// </summary>
    AssetBundleLoader.OnDownloadCompleteEvent m_DownloadAndSetGameDataCallback;

    //-------------------------------------------------------------------

    #region LOADING SEQUENCE

    public void StartLoadingSequence( AssetBundleLoader.OnDownloadCompleteEvent downloadCompleteCallback )
    {
        // Stored first because the chain ends several asynchronous steps later, and
        // OnInitPlatformRelatives has no other way to reach the caller's callback.
        m_LoadingSequenceCallback = downloadCompleteCallback;

        // Game data and application state are set up before the space check, so they run even when
        // loading stops there.
        GameData.Instance.Init();
        ApplicationManager.Instance.Init();

        // When the device space check fails, nothing else is started and downloadCompleteCallback
        // is never invoked on that path.
        if( ApplicationManager.Instance.CheckRemainDeviceSpace() )
        {
            NativeManager.Instance.Init();
            UnityAnalytics.Instance.Init();
            NewMarkManager.Instance.Init();

            // The manifest download runs as a coroutine on this object. OnDownloadGameData is the
            // next link and runs once the download completes.
            StartCoroutine( AssetBundleLoader.DownloadManifest( OnDownloadGameData ) );
        }        
    }


    void OnDownloadGameData()
    {
        // OnLoadPlayerData is passed as the next link, so player data is loaded only after every
        // sheet has been parsed, or right away if game data was already initialized.
        DownloadGameData( OnLoadPlayerData );
    }


    void OnLoadPlayerData()
    {
        // Global is initialized here, after the game data tables exist, and its saved state is
        // loaded or first written before the license check.
        Global.Instance.Init();
        Global.Instance.LoadOrSaveFirst();
        // The license check continues the chain through OnInitPlatformRelatives. If that callback
        // is never invoked, the loading sequence does not finish.
        NativeManager.Instance.CheckAppLicense( OnInitPlatformRelatives );
    }


    void OnInitPlatformRelatives()
    {
        // The SDK and achievement set-up runs only after the license check has called back.
        GlobalUi.Instance.adjustSdk.Init();
        GlobalUi.Instance.spectrum.Init();
        GlobalUi.Instance.fyberSdk.Init();
        GlobalUi.Instance.unityInAppPurchasing.Init();
        AchievementManager.Instance.Init();

        // The Text sheet was parsed with the language Utils reported before Global loaded its
        // saved setting. When the saved language differs, the text table is rebuilt in that
        // language first and the loading callback runs after the reload. Otherwise the callback
        // runs right away.
        if( Utils.GetLanguage() != Global.Instance.language )
        {
            Utils.SetLanguage( Global.Instance.language );
            ReloadTextLanguage( m_LoadingSequenceCallback );
        }
        else
        {
            m_LoadingSequenceCallback();
        }
    }

    #endregion


    #region GAME DATA

    /// <summary>
    /// Loads and parses the game-data bundle once, then invokes the given callback.
    /// </summary>
    public void DownloadGameData( AssetBundleLoader.OnDownloadCompleteEvent downloadAndSetGameDataCallback )
    {
        m_DownloadAndSetGameDataCallback = downloadAndSetGameDataCallback;

        // When data is already loaded, the callback runs synchronously inside this call and no
        // bundle is loaded.
        if( GameData.Instance.isInitialized )
        {
            m_DownloadAndSetGameDataCallback();
            return;
        }

        // ReloadTextLanguage loads the same bundle name and reads only the Text sheet from it.
        string assetBundleName = "gamedata.assetbundle";
        // OnDataParsing runs once the bundle is loaded, from the cache or from a download.
        StartCoroutine( AssetBundleLoader.LoadFromCachedOrDownloadAssetBundle( assetBundleName, OnDataParsing ) );
    }


    /// <summary>
    /// The order below matters. Weapons comes before ShopWeapons and Achievements, which look up
    /// weapon ids. Difficulties comes before Chapters, and Chapters before Stages, because each
    /// writes id arrays into the table the earlier one built. Stages and GameModes come before
    /// Dialogues, StageFailMessages, Missions and ItemDrops, which write into stage and game-mode
    /// entries.
    /// </summary>
    void OnDataParsing()
    {
        // Text depends on no other sheet. It reads the language column chosen by the current Utils
        // language.
        DataParsing_Text( "Text" );

        DataParsing_Weapons( "Weapons" );
        DataParsing_Helmets( "Helmets" );
        DataParsing_Difficulties( "Difficulties" );
        DataParsing_Chapters( "Chapters" );
        DataParsing_Stages( "Stages" );
        // GameModes runs after the Stages post-pass has finished. The game modes it adds to the
        // stages table therefore get no connected-stage links and no end-stage field copying.
        DataParsing_GameModes( "GameModes" );
        DataParsing_Dialogues( "Dialogues" );
        DataParsing_StageFailMessages( "StageFailMessages" );
        DataParsing_MenuDialogues( "MenuDialogues" );
        DataParsing_ShopDialogues( "ShopDialogues" );
        DataParsing_RadioDialogues( "RadioDialogues" );
        DataParsing_MandatoryRadioDialogues( "MandatoryRadioDialogues" );
        DataParsing_ShopWeapons( "ShopWeapons" );
        // Achievements runs after Weapons because its UseWeapon rows test weapon ids.
        DataParsing_Achievements( "Achievements" );
        DataParsing_Items( "Items" );
        DataParsing_BonusStages( "BonusStages" );
        DataParsing_ItemDrops( "ItemDrops" );
        DataParsing_Missions( "Missions" );
        DataParsing_Levels( "Levels" );
        DataParsing_Etc( "Etc" );

        // The flag is set only after every parser has returned. An exception in any parser ends
        // the method before this line, which leaves the flag false and the callback uncalled.
        GameData.Instance.isInitialized = true;

        // The bundle is unloaded after the last ExtractAsset, since every parser above reads from
        // the loaded bundle.
        AssetBundleLoader.UnloadLoadedAssetbundle();

        // Control returns to whoever called DownloadGameData. During startup that is
        // OnLoadPlayerData.
        m_DownloadAndSetGameDataCallback();
    }


    /// <summary>
    /// Reloads only the Text sheet, for a language change after the full parse. It shares the
    /// callback field with DownloadGameData.
    /// </summary>
    void ReloadTextLanguage( AssetBundleLoader.OnDownloadCompleteEvent downloadAndSetGameDataCallback )
    {
        m_DownloadAndSetGameDataCallback = downloadAndSetGameDataCallback;

        string assetBundleName = "gamedata.assetbundle";
        StartCoroutine( AssetBundleLoader.LoadFromCachedOrDownloadAssetBundle( assetBundleName, OnDataParsing_TextOnly ) );
    }


    void OnDataParsing_TextOnly()
    {
        // The table is cleared first because DataParsing_Text adds keys with Dictionary.Add, which
        // throws on a key that is already present.
        GameData.Instance.text.Clear();

        DataParsing_Text( "Text" );

        // The bundle is unloaded here as in the full parse, so each reload loads it again.
        AssetBundleLoader.UnloadLoadedAssetbundle();

        m_DownloadAndSetGameDataCallback();
    }


    /// <summary>
    /// Reads a TextAsset from the currently loaded bundle. This only works between the bundle-load
    /// callback and UnloadLoadedAssetbundle.
    /// </summary>
    string[,] LoadAndParsingData( string assetName )
    {
        TextAsset data = AssetBundleLoader.ExtractAsset< TextAsset >( assetName );

        return SplitGrid( data.text );
    }


    /// <summary>
    /// Splits tab-separated text into a grid indexed [column, row]. The first row is kept as data,
    /// and no header row is skipped.
    /// </summary>
    string[,] SplitGrid( string data )
    {
        // Carriage returns are removed first, so CRLF and LF files split the same way and no cell
        // ends in a stray carriage return.
        data = data.Replace( "\r", string.Empty );

        // A trailing newline in the text produces a last row whose only cell is empty.
        string[] row = data.Split( "\n"[ 0 ] );
        // The column count comes from the first row only. A later row with more tab-separated
        // cells would index past the column dimension and throw IndexOutOfRangeException, and a
        // row with fewer cells leaves its remaining slots null.
        int colmn = row[ 0 ].Split( "\t"[ 0 ] ).Length;

        // GetLength(0) is the column count and GetLength(1) is the row count, which is why every
        // parser loops over GetLength(1). For example, "id\tval\r\nA\t1" gives a 2x2 grid with
        // [0,0]="id", [1,0]="val", [0,1]="A" and [1,1]="1".
        string[,] dataGrid = new string[ colmn, row.Length ];

        for( int i = 0; i < row.Length; i++ )
        {
            string[] cell = row[ i ].Split( "\t"[ 0 ] );
            for( int j = 0; j < cell.Length; j++ )
            {
                dataGrid[ j, i ] = cell[ j ];
                // A backslash followed by n in a cell, two characters in the sheet, becomes a real
                // line break. Cell text can then hold line breaks without splitting the row.
                dataGrid[ j, i ] = dataGrid[ j, i ].Replace( @"\n", "\n" );
            }//end of j
        }//end of i

        return dataGrid;
    }

    //--------------------------------------------------------------------

    void ValidateData( string sheetName, int lineCount, string target, string[] compareArray )
    {
    }

    #endregion


    #region DATA PARSING

    /// <summary>
    /// Same layout as the Text sheet but loaded from Resources rather than the bundle, so it needs
    /// no loaded bundle. It adds to pretext without clearing it, so a repeated key, or a second
    /// call while the table is still filled, throws.
    /// </summary>
    public void DataParsing_Pretext()
    {
        TextAsset data = Resources.Load< TextAsset >( "Pretext" );
        string[,] dataGrid = SplitGrid( data.text );
        // Despite its name, columnCount holds GetLength(1), the number of rows, so each row gives
        // one key.
        int columnCount = dataGrid.GetLength( 1 );

        string key = string.Empty;
        string value = string.Empty;

        // Column 0 holds keys and language columns start at column 1.
        int languageColumnIndex = 1;

        int gameLanguageIndex = GameData.GetGameLanguageIndex( Utils.GetLanguage() );
        // GetGameLanguageIndex returning -1 falls back to column 1. Any other index is shifted by
        // one past the key column, so index 2 reads column 3.
        if( gameLanguageIndex != -1 )
        {
            languageColumnIndex = gameLanguageIndex + 1;
        }

        for( int i = 0; i < columnCount; i++ )
        {
            key = dataGrid[ 0, i ];
            value = dataGrid[ languageColumnIndex, i ];
            // Rows from a trailing newline would add an empty key with a null value.
            GameData.Instance.pretext.Add( key, value );
        }
    }


    /// <summary>
    /// Builds the key-to-text table from the bundle's Text sheet in the current Utils language.
    /// OnDataParsing_TextOnly calls it again after clearing the table.
    /// </summary>
    void DataParsing_Text( string assetName )
    {
        string[,] dataGrid = LoadAndParsingData( assetName );
        // As in DataParsing_Pretext, this is the row count, one key per row.
        int columnCount = dataGrid.GetLength( 1 );

        string key = string.Empty;
        string value = string.Empty;

        int languageColumnIndex = 1;

        // The language is read when this runs. During startup that is before Global applies its
        // saved language, which is why OnInitPlatformRelatives may trigger a reload.
        int gameLanguageIndex = GameData.GetGameLanguageIndex( Utils.GetLanguage() );
        if( gameLanguageIndex != -1 )
        {
            languageColumnIndex = gameLanguageIndex + 1;
        }

        for( int i = 0; i < columnCount; i++ )
        {
            key = dataGrid[ 0, i ];
            value = dataGrid[ languageColumnIndex, i ];
            // Add throws ArgumentException on a key repeated within the sheet.
            GameData.Instance.text.Add( key, value );
        }
    }


    //-----------------------------------------------------------

    void DataParsing_GameModes( string assetName )
    {
        // Each row is one game mode with 19 columns: the id, then the fields below in order.
        string[,] dataGrid = LoadAndParsingData( assetName );

        int lineCount = dataGrid.GetLength( 1 );

        string gameModeId;
        GameModeInfo gameModeInfo;
        int index = 0;
        for( int i = 0; i < lineCount; i++ )
        {
            index = 0;
            gameModeId = dataGrid[ index++, i ];

            gameModeInfo = new GameModeInfo();
            gameModeInfo.prevStageId = dataGrid[ index++, i ];
            gameModeInfo.floorNumber = dataGrid[ index++, i ];
            gameModeInfo.titleNameTextId = dataGrid[ index++, i ];
            gameModeInfo.subtitleNameTextId = dataGrid[ index++, i ];
            gameModeInfo.inGameTitleTextId = dataGrid[ index++, i ];
            gameModeInfo.playerTrailName = dataGrid[ index++, i ];
            gameModeInfo.mapName = dataGrid[ index++, i ];
            // bool.Parse accepts only true or false in any letter case, and int.Parse rejects
            // empty cells, so every typed column must be filled in every row.
            gameModeInfo.invisibleElevator = bool.Parse( dataGrid[ index++, i ] );
            gameModeInfo.bgmName = dataGrid[ index++, i ];
            gameModeInfo.killReward = int.Parse( dataGrid[ index++, i ] );
            gameModeInfo.missionRewardHelmetId = dataGrid[ index++, i ];
            gameModeInfo.hitDropCount = int.Parse( dataGrid[ index++, i ] );
            gameModeInfo.damagedHitDropCount = int.Parse( dataGrid[ index++, i ] );
            gameModeInfo.dieDropCount = int.Parse( dataGrid[ index++, i ] );
            gameModeInfo.expReward = int.Parse( dataGrid[ index++, i ] );
            gameModeInfo.costFuel = int.Parse( dataGrid[ index++, i ] );
            gameModeInfo.levelLimit = int.Parse( dataGrid[ index++, i ] );
            gameModeInfo.isLastStage = bool.Parse( dataGrid[ index++, i ] );

            // The id arrays start empty so that game modes with no dialogue, fail, mission or drop
            // rows still have non-null arrays. Later parsers replace these arrays.
            gameModeInfo.gameStartDialogueIdArray = new string[ 0 ];
            gameModeInfo.gameStart2DialogueIdArray = new string[ 0 ];
            gameModeInfo.enemyDieDialogueIdArray = new string[ 0 ];
            gameModeInfo.eventSceneDialogueIdArray = new string[ 0 ];
            gameModeInfo.stageSuccessFirstDialogueIdArray = new string[ 0 ];
            gameModeInfo.stageSuccessDialogueIdArray = new string[ 0 ];
            gameModeInfo.stageFailTextIdArray = new string[ 0 ];
            
            gameModeInfo.missionIdArray = new string[ 0 ];
            gameModeInfo.itemDropIdArray = new string[ 0 ];

            // Add throws on a repeated game mode id.
            GameData.Instance.gameModes.Add( gameModeId, gameModeInfo );
            // Each game mode is also registered in stages under the same id, so lookups by stage
            // id in later parsers find game modes too. A game mode id equal to an existing stage
            // id makes this Add throw.
            GameData.Instance.stages.Add( gameModeId, (StageInfo)gameModeInfo );
        }//end of i
    }

    
    #region STAGES

    /// <summary>
    /// Each row is one stage with 25 columns, the id then the fields below. A post-pass then links
    /// connected stages and copies display fields, and stage ids are finally grouped into their
    /// chapters.
    /// </summary>
    void DataParsing_Stages( string assetName )
    {
        string[,] dataGrid = LoadAndParsingData( assetName );
        
        int lineCount = dataGrid.GetLength( 1 );
        
        string stageId;
        StageInfo stageInfo;
        int index = 0;
        // Collects stage ids per chapter in row order, for each chapter's stageIdArray.
        Dictionary< string, List< string > > chapterIdToStageIdListTable = new Dictionary< string, List< string > >();

        for( int i = 0; i < lineCount; i++ )
        {
            index = 0;
            stageId = dataGrid[ index++, i ];

            stageInfo = new StageInfo();
            stageInfo.connectedStageId = dataGrid[ index++, i ];
            stageInfo.prevStageId = dataGrid[ index++, i ];
            stageInfo.chapterId = dataGrid[ index++, i ];
            stageInfo.floorNumber = dataGrid[ index++, i ];
            stageInfo.titleNameTextId = dataGrid[ index++, i ];
            stageInfo.subtitleNameTextId = dataGrid[ index++, i ];
            stageInfo.inGameTitleTextId = dataGrid[ index++, i ];
            stageInfo.playerTrailName = dataGrid[ index++, i ];
            stageInfo.playerVehicleName = dataGrid[ index++, i ];
            stageInfo.mapName = dataGrid[ index++, i ];
            stageInfo.invisibleElevator = bool.Parse( dataGrid[ index++, i ] );
            stageInfo.bgmName = dataGrid[ index++, i ];
            stageInfo.firstKillReward = int.Parse( dataGrid[ index++, i ] );
            stageInfo.killReward = int.Parse( dataGrid[ index++, i ] );
            stageInfo.missionRewardHelmetId = dataGrid[ index++, i ];
            stageInfo.hitDropCount = int.Parse( dataGrid[ index++, i ] );
            stageInfo.damagedHitDropCount = int.Parse( dataGrid[ index++, i ] );
            stageInfo.dieDropCount = int.Parse( dataGrid[ index++, i ] );
            stageInfo.firstKillExpReward = int.Parse( dataGrid[ index++, i ] );
            stageInfo.expReward = int.Parse( dataGrid[ index++, i ] );
            stageInfo.costFuel = int.Parse( dataGrid[ index++, i ] );
            stageInfo.sachikaCoupon = int.Parse( dataGrid[ index++, i ] );
            stageInfo.specialPrimaryWeaponId = dataGrid[ index++, i ];
            stageInfo.specialSecondaryWeaponId = dataGrid[ index++, i ];

            // The id arrays start empty, as for game modes, and are replaced later by the
            // dialogue, fail message, mission and item drop parsers.
            stageInfo.gameStartDialogueIdArray = new string[ 0 ];
            stageInfo.gameStart2DialogueIdArray = new string[ 0 ];
            stageInfo.enemyDieDialogueIdArray = new string[ 0 ];
            stageInfo.eventSceneDialogueIdArray = new string[ 0 ];
            stageInfo.stageSuccessFirstDialogueIdArray = new string[ 0 ];
            stageInfo.stageSuccessDialogueIdArray = new string[ 0 ];
            stageInfo.stageFailTextIdArray = new string[ 0 ];

            stageInfo.missionIdArray = new string[ 0 ];
            stageInfo.itemDropIdArray = new string[ 0 ];

            GameData.Instance.stages.Add( stageId, stageInfo );
            
            // Stages with an empty chapterId are left out of every chapter's list.
            if( !string.IsNullOrEmpty( stageInfo.chapterId ) )
            {
                if( !chapterIdToStageIdListTable.ContainsKey( stageInfo.chapterId ) )
                {
                    chapterIdToStageIdListTable.Add( stageInfo.chapterId, new List< string >() );
                }
                
                chapterIdToStageIdListTable[ stageInfo.chapterId ].Add( stageId );
            }
        }//end of i
        
        //--------------------------------------------
        //1. prevConnecteStageID Assign.
        //2. floor, titleNameTextId, subtitleNameTextId, costFuel  assign ( current stage의 최하위 stage에서 값을 가져온다. )
        
        Dictionary< string, StageInfo >.Enumerator iter = GameData.Instance.stages.GetEnumerator();
        // The loop changes only fields of stored objects and never adds or removes keys, so it is
        // allowed during enumeration. The field writes through the indexer show that StageInfo is
        // a reference type.
        while( iter.MoveNext() )
        {
            KeyValuePair< string, StageInfo > currStageInfoKeyValuePair = iter.Current;
            
            //1. prevConnecteStageID Assign.
            string currNextStageId = currStageInfoKeyValuePair.Value.connectedStageId;
            // This makes links two-way. If stage A's connectedStageId is B, B's
            // prevConnectedStageId becomes A. A connectedStageId that names no stage is ignored.
            if( !string.IsNullOrEmpty( currNextStageId ) && GameData.Instance.stages.ContainsKey( currNextStageId ) )
            {
                GameData.Instance.stages[ currNextStageId ].prevConnectedStageId = currStageInfoKeyValuePair.Key;
            }
            
            //2. floor, titleNameTextId, subtitleNameTextId, costFuel  assign ( current stage의 최하위 stage에서 값을 가져온다. )
            string lastStageId = GameData.Instance.FindEndStageId( currStageInfoKeyValuePair.Key );
            // FindEndStageId gets the current id. When it returns another id, the floor, titles
            // and fuel cost are copied from that stage, so every stage that resolves to the same
            // end stage shows that stage's values.
            if( lastStageId != currStageInfoKeyValuePair.Key )
            {
                StageInfo lastStageInfo = GameData.Instance.stages[ lastStageId ];
                currStageInfoKeyValuePair.Value.floorNumber = lastStageInfo.floorNumber;
                currStageInfoKeyValuePair.Value.titleNameTextId = lastStageInfo.titleNameTextId;
                currStageInfoKeyValuePair.Value.inGameTitleTextId = lastStageInfo.inGameTitleTextId;
                currStageInfoKeyValuePair.Value.subtitleNameTextId = lastStageInfo.subtitleNameTextId;
                currStageInfoKeyValuePair.Value.costFuel = lastStageInfo.costFuel;
            }
        }//end of while
        
        //-------------------------------------------------
        //1. Chapter의 stageId[] assign
        Dictionary< string, List< string > >.Enumerator chapterIter = chapterIdToStageIdListTable.GetEnumerator();
        // Each chapter's stageIdArray lists its stages in sheet row order.
        while( chapterIter.MoveNext() )
        {
            // A chapterId with no matching row in the Chapters sheet makes the chapters indexer
            // below throw KeyNotFoundException.
            KeyValuePair< string, List< string > > currChapterIdToStageIdListKeyValuePair = chapterIter.Current;
            
            //1. Chapter의 stageId[] assign
            GameData.Instance.chapters[ currChapterIdToStageIdListKeyValuePair.Key ].stageIdArray = currChapterIdToStageIdListKeyValuePair.Value.ToArray();
        }//end of while
    }

    #endregion

    #region BONUS STAGES
    
    /// <summary>
    /// One row per bonus stage: id, then 6 columns. float.Parse uses the invariant culture's decimal
    /// separator.
    /// </summary>
    void DataParsing_BonusStages( string assetName )
    {
        string[,] dataGrid = LoadAndParsingData( assetName );
        
        int lineCount = dataGrid.GetLength( 1 );
        
        string bonusId;
        BonusStageInfo bonusInfo;
        int index = 0;
        
        for( int i = 0; i < lineCount; i++ )
        {
            index = 0;
            bonusId = dataGrid[ index++, i ];
            
            bonusInfo = new BonusStageInfo();
            bonusInfo.titleTextId = dataGrid[ index++, i ];
            bonusInfo.cartridgeItemId = dataGrid[ index++, i ];
            bonusInfo.descriptionTextId = dataGrid[ index++, i ];
            bonusInfo.androidLeaderboardId = dataGrid[ index++, i ];
            bonusInfo.iOSLeaderboardId = dataGrid[ index++, i ];
            bonusInfo.scoreToGoldRate = float.Parse( dataGrid[ index++, i ], CultureInfo.InvariantCulture );
            
            // Add throws on a repeated bonus stage id.
            GameData.Instance.bonusStages.Add( bonusId, bonusInfo );
        }
    }
    
    #endregion
    
    #region DIFFICULTIES
    
    /// <summary>
    /// Each row is one difficulty with 8 columns: the id, then the fields below.
    /// </summary>
    void DataParsing_Difficulties( string assetName )
    {
        string[,] dataGrid = LoadAndParsingData( assetName );
        
        int lineCount = dataGrid.GetLength( 1 );
        
        string difficultyId;
        DifficultyInfo difficultyInfo;
        int index = 0;

        for( int i = 0; i < lineCount; i++ )
        {
            index = 0;
            difficultyId = dataGrid[ index++, i ];

            difficultyInfo = new DifficultyInfo();
            difficultyInfo.nextDifficultyId = dataGrid[ index++, i ];
            difficultyInfo.floorPrefixTextId = dataGrid[ index++, i ];
            difficultyInfo.difficultyNameTextId = dataGrid[ index++, i ];
            difficultyInfo.playerId = dataGrid[ index++, i ];
            // radioDialogueStartPoint is the only numeric column in this sheet and must hold an
            // integer.
            difficultyInfo.radioDialogueStartPoint = int.Parse( dataGrid[ index++, i ] );
            difficultyInfo.initPrimaryWeaponId = dataGrid[ index++, i ];
            difficultyInfo.initSecondaryWeaponId = dataGrid[ index++, i ];
            // Starts empty and is filled by DataParsing_Chapters, which runs next.
            difficultyInfo.chapterIdArray = new string[ 0 ];

            GameData.Instance.difficulties.Add( difficultyId, difficultyInfo );
        }//end of i
    }
    
    #endregion
    
    #region CHAPTERS
    
    /// <summary>
    /// Each row is one chapter with 7 columns. Chapter ids are then grouped by difficulty into each
    /// difficulty's chapterIdArray.
    /// </summary>
    void DataParsing_Chapters( string assetName )
    {
        string[,] dataGrid = LoadAndParsingData( assetName );
        
        int lineCount = dataGrid.GetLength( 1 );
        
        string currChapterId;
        ChapterInfo chapterInfo;
        int index = 0;
        Dictionary< string, List< string > > difficultyIdToChapterIdListTable = new Dictionary< string, List< string > >();

        for( int i = 0; i < lineCount; i++ )
        {
            index = 0;
            currChapterId = dataGrid[ index++, i ];

            chapterInfo = new ChapterInfo();
            chapterInfo.nextChapterId = dataGrid[ index++, i ];
            chapterInfo.difficultyId = dataGrid[ index++, i ];
            chapterInfo.chapterNumShortTextId = dataGrid[ index++, i ];
            chapterInfo.chapterNumLongTextId = dataGrid[ index++, i ];
            chapterInfo.chapterNameTextId = dataGrid[ index++, i ];
            chapterInfo.cutSceneId = dataGrid[ index++, i ];
            // Starts empty and is filled by DataParsing_Stages, which runs after this parser.
            chapterInfo.stageIdArray = new string[ 0 ];

            GameData.Instance.chapters.Add( currChapterId, chapterInfo );
            
            // Unlike the stage grouping, there is no empty check here. A row with an empty
            // difficultyId is grouped under the empty key and then needs a difficulty whose id is
            // empty.
            if( !difficultyIdToChapterIdListTable.ContainsKey( chapterInfo.difficultyId ) )
            {
                difficultyIdToChapterIdListTable.Add( chapterInfo.difficultyId, new List< string >() );
            }
            
            difficultyIdToChapterIdListTable[ chapterInfo.difficultyId ].Add( currChapterId );
        }//end of i
        
        //-------------------------------------
        //1.Difficulty의 chapterId[] assign
        Dictionary< string, List< string > >.Enumerator iter = difficultyIdToChapterIdListTable.GetEnumerator();
        while( iter.MoveNext() )
        {
            // Every grouped difficultyId must exist in difficulties, or the indexer throws
            // KeyNotFoundException. Chapter ids keep sheet row order.
            KeyValuePair< string, List< string > > currKeyValuePair = iter.Current; 
            
            //1.Difficulty의 chapterId[] assign
            GameData.Instance.difficulties[ currKeyValuePair.Key ].chapterIdArray = currKeyValuePair.Value.ToArray();
        }//end of while
    }
    
    #endregion

    #region DIALOGUES

    /// <summary>
    /// Each row is one dialogue line with 11 columns. It is stored by id and routed by its
    /// startPoint into per-stage lists or tutorial lists, which are then written into the stage,
    /// tutorial and first-die arrays.
    /// </summary>
    void DataParsing_Dialogues( string assetName )
    {
        string[,] dataGrid = LoadAndParsingData( assetName );

        int lineCount = dataGrid.GetLength( 1 );

        string dialogueId;
        DialogueInfo dialogueInfo;
        int index = 0;
        //Stage 별로 싸고있는 dialogId정보 assign용.
        Dictionary< string, List< string > > gameStartDiagIdsInStageTable = new Dictionary< string, List< string > >();
        Dictionary< string, List< string > > gameStart2DiagIdsInStageTable = new Dictionary< string, List< string > >();
        Dictionary< string, List< string > > enemyDieDiagIdsInStageTable = new Dictionary< string, List< string > >();
        Dictionary< string, List< string > > eventDiagIdsInStageTable = new Dictionary< string, List< string > >();
        Dictionary< string, List< string > > stageSuccessFirstDiagIdsInStageTable = new Dictionary< string, List< string > >();
        Dictionary< string, List< string > > stageSuccessDiagIdsInStageTable = new Dictionary< string, List< string > >();

        //Tutorial 모드 용
        List< string > tutorial_StartIdList = new List< string >();
        List< string > tutorial_GivePrimaryIdList = new List< string >();
        List< string > tutorial_AfterPlantIdList = new List< string >();
        List< string > tutorial_AfterDestroyOBjIdList = new List< string >();
        List< string > tutorial_EnemyAppearedIdList = new List< string >();
        List< string > tutorial_EnemyAttackIdList = new List< string >();
        List< string > tutorial_EnemySecondAttackIdList = new List< string >();
        List< string > tutorial_GiveSecondaryIdList = new List< string >();

        List< string > firstDieIdList = new List< string >();

        for( int i = 0; i < lineCount; i++ )
        {
            index = 0;
            dialogueId = dataGrid[ index++, i ];

            dialogueInfo = new DialogueInfo();
            dialogueInfo.stageId = dataGrid[ index++, i ];
            dialogueInfo.startPoint = dataGrid[ index++, i ];
            dialogueInfo.dialogueType = dataGrid[ index++, i ];
            dialogueInfo.characterName = dataGrid[ index++, i ];
            dialogueInfo.characterExpression = dataGrid[ index++, i ];
            dialogueInfo.messageTextId = dataGrid[ index++, i ];
            dialogueInfo.clipName = dataGrid[ index++, i ];
            // isFocus is the only boolean column and must hold true or false.
            dialogueInfo.isFocus = bool.Parse( dataGrid[ index++, i ] );
            dialogueInfo.shakeType = dataGrid[ index++, i ];
            dialogueInfo.difficulty = dataGrid[ index++, i ];
            GameData.Instance.dialogues.Add( dialogueId, dialogueInfo );

            #region StartPoint갯수에 따라서 List<> Assign
            // Matching on startPoint is exact and case-sensitive. A value that matches no case is
            // kept only in the dialogues table and is not added to any array.
            switch( dialogueInfo.startPoint )
            {
                #region GameStart
                case "GameStart":
                    // The six stage-bound cases share one pattern: create the stage's list on
                    // first use, then append, so ids keep sheet row order within each stage.
                    if( !gameStartDiagIdsInStageTable.ContainsKey( dialogueInfo.stageId ) )
                    {
                        gameStartDiagIdsInStageTable.Add( dialogueInfo.stageId, new List< string >() );
                    }
                    gameStartDiagIdsInStageTable[ dialogueInfo.stageId ].Add( dialogueId );
                break;
                #endregion

                #region GameStart2
                case "GameStart2":
                    if( !gameStart2DiagIdsInStageTable.ContainsKey( dialogueInfo.stageId ) )
                    {
                        gameStart2DiagIdsInStageTable.Add( dialogueInfo.stageId, new List< string >() );
                    }
                    gameStart2DiagIdsInStageTable[ dialogueInfo.stageId ].Add( dialogueId );
                break;
                #endregion

                #region EnemyDie
                case "EnemyDie":
                    if( !enemyDieDiagIdsInStageTable.ContainsKey( dialogueInfo.stageId ) )
                    {
                        enemyDieDiagIdsInStageTable.Add( dialogueInfo.stageId, new List< string >() );
                    }
                    enemyDieDiagIdsInStageTable[ dialogueInfo.stageId ].Add( dialogueId );
                break;
                #endregion
            
                #region EventScene
                case "EventScene":
                    if( !eventDiagIdsInStageTable.ContainsKey( dialogueInfo.stageId ) )
                    {
                        eventDiagIdsInStageTable.Add( dialogueInfo.stageId, new List< string >() );
                    }
                    eventDiagIdsInStageTable[ dialogueInfo.stageId ].Add( dialogueId );
                break;
                #endregion 
                
                #region StageSuccessFirst
                case "StageSuccessFirst":
                    if( !stageSuccessFirstDiagIdsInStageTable.ContainsKey( dialogueInfo.stageId ) )
                    {
                        stageSuccessFirstDiagIdsInStageTable.Add( dialogueInfo.stageId, new List< string >() );
                    }
                    stageSuccessFirstDiagIdsInStageTable[ dialogueInfo.stageId ].Add( dialogueId );
                break;
                #endregion

                #region StageSuccess
                case "StageSuccess":
                    if( !stageSuccessDiagIdsInStageTable.ContainsKey( dialogueInfo.stageId ) )
                    {
                        stageSuccessDiagIdsInStageTable.Add( dialogueInfo.stageId, new List< string >() );
                    }
                    stageSuccessDiagIdsInStageTable[ dialogueInfo.stageId ].Add( dialogueId );
                break;
                #endregion
                
                //--------------------------------------------------------------
                #region Tutorial모드 자체 용
                #region Tutorial_Start
                case "Tutorial_Start":
                    // The tutorial and FirstDie cases ignore stageId and collect ids into single
                    // global lists.
                    tutorial_StartIdList.Add( dialogueId );
                break;
                #endregion

                #region Tutorial_GivePrimaryWeapon
                case "Tutorial_GivePrimaryWeapon":
                    tutorial_GivePrimaryIdList.Add( dialogueId );
                break;
                #endregion

                #region Tutorial_AfterPlantBomb
                case "Tutorial_AfterPlantBomb":
                    tutorial_AfterPlantIdList.Add( dialogueId );
                break;
                #endregion
                
                #region Tutorial_AfterDestoryObject
                case "Tutorial_AfterDestoryObject":
                    tutorial_AfterDestroyOBjIdList.Add( dialogueId );
                break;
                #endregion

                #region Tutorial_EnemyAppeared
                case "Tutorial_EnemyAppeared":
                    tutorial_EnemyAppearedIdList.Add( dialogueId );
                break;
                #endregion

                #region Tutorial_EnemyAttack
                case "Tutorial_EnemyAttack":
                    tutorial_EnemyAttackIdList.Add( dialogueId );
                break;
                #endregion

                #region Tutorial_EnemySecondAttack
                case "Tutorial_EnemySecondAttack":
                    tutorial_EnemySecondAttackIdList.Add( dialogueId );
                break;
                #endregion

                #region Tutorial_GiveSecondaryWeapon
                case "Tutorial_GiveSecondaryWeapon":
                    tutorial_GiveSecondaryIdList.Add( dialogueId );
                break;
                #endregion
                #endregion
                //----------------------------------------------------------------

                #region FirstDie
                case "FirstDie":
                    firstDieIdList.Add( dialogueId );
                break;
                #endregion

            }//end of switch
            #endregion
        }//end of i

        #region StageInfo 각각에 StartPoint에 맞는 dialogueI useArray<>.toArray()
        Dictionary< string, StageInfo > stageInfoTable = GameData.Instance.stages;
        Dictionary< string, List<string> >.Enumerator iter; 

        string targetStageId;
        #region GameStart
        // Each stageId gathered under a stage-bound start point must exist in stages, which also
        // holds the game modes, or the indexer throws KeyNotFoundException. Stages with no entry
        // keep the empty arrays set by the earlier parsers.
        iter = gameStartDiagIdsInStageTable.GetEnumerator();
        while( iter.MoveNext() )
        {
            KeyValuePair< string, List< string > > currKeyValuePair = iter.Current;

            targetStageId = currKeyValuePair.Key;
            stageInfoTable[ targetStageId ].gameStartDialogueIdArray = currKeyValuePair.Value.ToArray();
        }
        #endregion

        #region GameStart2
        iter = gameStart2DiagIdsInStageTable.GetEnumerator();
        while( iter.MoveNext() )
        {
            KeyValuePair< string, List< string > > currKeyValuePair = iter.Current;

            targetStageId = currKeyValuePair.Key;
            stageInfoTable[ targetStageId ].gameStart2DialogueIdArray = currKeyValuePair.Value.ToArray();
        }
        #endregion


        #region EnemyDie
        iter = enemyDieDiagIdsInStageTable.GetEnumerator();
        while( iter.MoveNext() )
        {
            KeyValuePair< string, List< string > > currKeyValuePair = iter.Current;

            targetStageId = currKeyValuePair.Key;
            stageInfoTable[ targetStageId ].enemyDieDialogueIdArray = currKeyValuePair.Value.ToArray();
        }
        #endregion


        #region EventScene
        iter = eventDiagIdsInStageTable.GetEnumerator();
        while( iter.MoveNext() )
        {
            KeyValuePair< string, List< string > > currKeyValuePair = iter.Current;

            targetStageId = currKeyValuePair.Key;
            stageInfoTable[ targetStageId ].eventSceneDialogueIdArray = currKeyValuePair.Value.ToArray();
        }
        #endregion


        #region StageSuccess
        iter = stageSuccessDiagIdsInStageTable.GetEnumerator();
        while( iter.MoveNext() )
        {
            KeyValuePair< string, List< string > > currKeyValuePair = iter.Current;

            targetStageId = currKeyValuePair.Key;
            stageInfoTable[ targetStageId ].stageSuccessDialogueIdArray = currKeyValuePair.Value.ToArray();
        }
        #endregion


        #region StageSuccessFirst
        iter = stageSuccessFirstDiagIdsInStageTable.GetEnumerator();
        while( iter.MoveNext() )
        {
            KeyValuePair< string, List< string > > currKeyValuePair = iter.Current;

            targetStageId = currKeyValuePair.Key;
            stageInfoTable[ targetStageId ].stageSuccessFirstDialogueIdArray = currKeyValuePair.Value.ToArray();
        }
        #endregion
        #endregion
        

        #region Tutorial 모드 용

        // The tutorial arrays are always replaced, with an empty array when no row used that start
        // point.
        GameData.Instance.tutorialInfo.startDialogueIdArray = tutorial_StartIdList.ToArray();
        GameData.Instance.tutorialInfo.givePrimaryWeaponDialogueIdArray = tutorial_GivePrimaryIdList.ToArray();
        GameData.Instance.tutorialInfo.afterPlantDialogueIdArray = tutorial_AfterPlantIdList.ToArray();
        GameData.Instance.tutorialInfo.afterDestroyDialogueIdArray = tutorial_AfterDestroyOBjIdList.ToArray();
        GameData.Instance.tutorialInfo.enemyAppearedDialogueIdArray = tutorial_EnemyAppearedIdList.ToArray();
        GameData.Instance.tutorialInfo.enemyAttackDialogueIdArray = tutorial_EnemyAttackIdList.ToArray();
        GameData.Instance.tutorialInfo.enemySecondAttackDialogueIdArray = tutorial_EnemySecondAttackIdList.ToArray();
        GameData.Instance.tutorialInfo.giveSecondaryWeaponDialogueIdArray = tutorial_GiveSecondaryIdList.ToArray();


        // FirstDie ids go into one game-wide array rather than into stage entries.
        GameData.Instance.firstDieDialogueIdArray = firstDieIdList.ToArray();

        #endregion
    }

    #endregion





    #region MENU DIALOGUES

    /// <summary>
    /// Each row is one line of a menu dialogue with 9 columns. Rows are grouped by pack id, and
    /// each pack becomes an array of lines in sheet order.
    /// </summary>
    void DataParsing_MenuDialogues( string assetName )
    {
        string[,] dataGrid = LoadAndParsingData( assetName );

        int lineCount = dataGrid.GetLength( 1 );

        string dialoguePackId;
        string characterName;
        string characterFaceName;
        string animationName;
        string sfxName;
        string textId;
        string arrowType;
        string customValue;
        int index;
        MenuDialogueInfo menuDialogueInfo;

        Dictionary< string, List< MenuDialogueInfo > > dialoguePackDict = new Dictionary< string, List< MenuDialogueInfo > >();

        for( int i = 0; i < lineCount; i ++ )
        {
            index = 0;
            index ++; //skip dialogueId
            // Column order is pack, character, face, text, animation, sfx, arrow, custom. The
            // constructor below takes its arguments in the same order.
            dialoguePackId  = dataGrid[ index++, i ];
            characterName   = dataGrid[ index++, i ];
            characterFaceName = dataGrid[ index++, i ];
            textId          = dataGrid[ index++, i ];
            animationName   = dataGrid[ index++, i ];
            sfxName         = dataGrid[ index++, i ];
            arrowType       = dataGrid[ index++, i ];
            customValue     = dataGrid[ index++, i ];

            menuDialogueInfo = new MenuDialogueInfo( characterName, characterFaceName, textId, animationName, sfxName, arrowType, customValue );

            if( !dialoguePackDict.ContainsKey( dialoguePackId ) )
            {
                dialoguePackDict.Add( dialoguePackId, new List< MenuDialogueInfo >() );
            }

            dialoguePackDict[ dialoguePackId ].Add( menuDialogueInfo );
        }//end of i

        Dictionary< string, List< MenuDialogueInfo > >.Enumerator iter = dialoguePackDict.GetEnumerator();
        while( iter.MoveNext() )
        {
            KeyValuePair< string, List< MenuDialogueInfo > > currKeyValuePair = iter.Current;
            dialoguePackId = currKeyValuePair.Key;
            // The indexer is used instead of Add, so a pack id already present in menuDialogues is
            // replaced rather than causing a throw.
            GameData.Instance.menuDialogues[ dialoguePackId ] = currKeyValuePair.Value.ToArray();
        }
    }

    #endregion


    #region RadioDialogues
    
    /// <summary>
    /// Same grouping as the menu dialogues, with 8 columns and no custom value.
    /// </summary>
    void DataParsing_RadioDialogues( string assetName )
    {
        string[,] dataGrid = LoadAndParsingData( assetName );
        
        int lineCount = dataGrid.GetLength( 1 );
        
        string dialoguePackId;
        string characterName;
        string characterFaceName;
        string animationName;
        string textId;
        string sfxName;
        string playerFaceName;
        int index;
        RadioDialogueInfo radioDialogueInfo;
        
        Dictionary< string, List< RadioDialogueInfo > > dialoguePackDict = new Dictionary< string, List< RadioDialogueInfo > >();
        
        for( int i = 0; i < lineCount; i ++ )
        {
            index = 0;
            index ++; //skip dialogueId
            dialoguePackId  = dataGrid[ index++, i ];
            characterName   = dataGrid[ index++, i ];
            characterFaceName = dataGrid[ index++, i ];
            // In this sheet the player face column comes before the text column, which differs
            // from the mandatory radio sheet.
            animationName   = dataGrid[ index++, i ];
            playerFaceName  = dataGrid[ index++, i ];
            textId          = dataGrid[ index++, i ];
            sfxName         = dataGrid[ index++, i ];
            
            // The argument order differs from the column order: playerFaceName goes after sfxName,
            // and the last argument is empty because this sheet has no custom column.
            radioDialogueInfo = new RadioDialogueInfo( characterName, characterFaceName, animationName, textId, sfxName, playerFaceName, string.Empty );
            
            if( !dialoguePackDict.ContainsKey( dialoguePackId ) )
            {
                dialoguePackDict.Add( dialoguePackId, new List< RadioDialogueInfo >() );
            }
            
            dialoguePackDict[ dialoguePackId ].Add( radioDialogueInfo );
        }//end of i
        
        Dictionary< string, List< RadioDialogueInfo > >.Enumerator iter = dialoguePackDict.GetEnumerator();
        while( iter.MoveNext() )
        {
            KeyValuePair< string, List< RadioDialogueInfo > > currKeyValuePair = iter.Current;
            dialoguePackId = currKeyValuePair.Key;
            // Packs are assigned by the indexer, so an existing pack with the same id is replaced.
            GameData.Instance.radioDialogues[ dialoguePackId ] = currKeyValuePair.Value.ToArray();
        } 
        
    }
    
    #endregion
    
    
    #region Mandatory RadioDialogues

    /// <summary>
    /// Same grouping as the radio dialogues, but with 9 columns and a custom value, stored in a
    /// separate table.
    /// </summary>
    void DataParsing_MandatoryRadioDialogues( string assetName )
    {
        string[,] dataGrid = LoadAndParsingData( assetName );
        
        int lineCount = dataGrid.GetLength( 1 );
        
        string dialoguePackId;

        string characterName;
        string characterFaceName;
        string animationName;
        string textId;
        string sfxName;
        string playerFaceName;
        string customValue;

        int index;
        RadioDialogueInfo radioDialogueInfo;
        
        Dictionary< string, List< RadioDialogueInfo > > dialoguePackDict = new Dictionary< string, List< RadioDialogueInfo > >();
        
        for( int i = 0; i < lineCount; i ++ )
        {
            index = 0;
            index ++; //skip dialogueId
            dialoguePackId  = dataGrid[ index++, i ];
            characterName   = dataGrid[ index++, i ];
            characterFaceName = dataGrid[ index++, i ];
            // Column order here is animation, text, sfx, player face, custom. It differs from the
            // radio sheet, so the two sheets cannot share a column layout.
            animationName   = dataGrid[ index++, i ];
            textId          = dataGrid[ index++, i ];
            sfxName         = dataGrid[ index++, i ];
            playerFaceName  = dataGrid[ index++, i ];
            customValue     = dataGrid[ index++, i ];
            
            radioDialogueInfo = new RadioDialogueInfo( characterName, characterFaceName, animationName, textId, sfxName, playerFaceName, customValue );
            
            if( !dialoguePackDict.ContainsKey( dialoguePackId ) )
            {
                dialoguePackDict.Add( dialoguePackId, new List< RadioDialogueInfo >() );
            }
            
            dialoguePackDict[ dialoguePackId ].Add( radioDialogueInfo );
        }//end of i
        
        Dictionary< string, List< RadioDialogueInfo > >.Enumerator iter = dialoguePackDict.GetEnumerator();
        while( iter.MoveNext() )
        {
            KeyValuePair< string, List< RadioDialogueInfo > > currKeyValuePair = iter.Current;
            dialoguePackId = currKeyValuePair.Key;
            GameData.Instance.mandatoryRadioDialogues[ dialoguePackId ] = currKeyValuePair.Value.ToArray();
        } 
        
    }

    #endregion

    #region Shop Dialogues

    /// <summary>
    /// Keeps only the first column of each row, as an array in row order.
    /// </summary>
    void DataParsing_ShopDialogues( string assetName )
    {
        string[,] dataGrid = LoadAndParsingData( assetName );
        
        int lineCount = dataGrid.GetLength( 1 );

        // The array has one slot per row, so a trailing newline in the sheet adds an empty entry.
        string[] dialogueIdArray = new string[ lineCount ];

        for( int i = 0; i < lineCount; ++i )
        {
            dialogueIdArray[ i ] = dataGrid[ 0, i ];
        }//end of i

        // The previous array is replaced as a whole.
        GameData.Instance.shopDialogueArray = dialogueIdArray;

    }

    #endregion

    #region Stage Fail Dialogues
    
    /// <summary>
    /// Each row has at least 3 columns: an id that is skipped, a stage or game-mode id, and a text
    /// value. The values are grouped per id.
    /// </summary>
    void DataParsing_StageFailMessages( string assetName )
    {
        string[,] dataGrid = LoadAndParsingData( assetName );

        int lineCount = dataGrid.GetLength( 1 );
        int index;
        string stageId;
        string characterFaceName;
        Dictionary< string, List< string > > stageIdToStageFailDialogueIdsTable = new Dictionary< string, List< string > >();

        for( int i = 0; i < lineCount; ++i )
        {
            index = 0;
            index++; //skip dialogueId
            stageId = dataGrid[ index++, i ];
            // The value read into characterFaceName, the third column, is what ends up in
            // stageFailTextIdArray.
            characterFaceName = dataGrid[ index++, i ];

            if( !stageIdToStageFailDialogueIdsTable.ContainsKey( stageId ) )
            {
                stageIdToStageFailDialogueIdsTable.Add( stageId, new List< string >() );
            }

            stageIdToStageFailDialogueIdsTable[ stageId ].Add( characterFaceName );
        }//end of i

        Dictionary< string, StageInfo > stageIdToStageInfoTable = GameData.Instance.stages;
        Dictionary< string, GameModeInfo > gameModeIdToGameModeInfoTable = GameData.Instance.gameModes;
        Dictionary< string, List< string > >.Enumerator iter = stageIdToStageFailDialogueIdsTable.GetEnumerator();
        while( iter.MoveNext() )
        {
            KeyValuePair< string, List< string > > currKeyValuePair = iter.Current;
            stageId = currKeyValuePair.Key;
            // The stages table is checked first, and game modes are also registered there, so both
            // kinds of id are found on this branch. An id in neither table reaches the else branch
            // and throws KeyNotFoundException.
            if( stageIdToStageInfoTable.ContainsKey( stageId ) )
            {
                stageIdToStageInfoTable[ stageId ].stageFailTextIdArray = currKeyValuePair.Value.ToArray();
            }
            else
            {
                gameModeIdToGameModeInfoTable[ stageId ].stageFailTextIdArray = currKeyValuePair.Value.ToArray();
            }
        }//end of while

    }

    #endregion 

    #region Helmets

    /// <summary>
    /// Each row is one helmet with 11 columns: the id, the display name, then three groups of
    /// effect type, description text id and value.
    /// </summary>
    void DataParsing_Helmets( string assetName )
    {
        string[,] dataGrid = LoadAndParsingData( assetName );

        int lineCount = dataGrid.GetLength( 1 );

        string helmetId;
        HelmetInfo helmetInfo;
        int index = 0;

        for( int i = 0; i < lineCount; ++i )
        {
            index = 0;
            helmetId = dataGrid[ index++, i ];

            helmetInfo = new HelmetInfo();

            helmetInfo.displayNameTextId = dataGrid[ index++, i ];

            helmetInfo.effect1Type = dataGrid[ index++, i ];
            helmetInfo.effect1DescTextId = dataGrid[ index++, i ];
            // Effect values are kept as unparsed strings, so this parser does not check their
            // format.
            helmetInfo.effect1Value = dataGrid[ index++, i ];

            helmetInfo.effect2Type = dataGrid[ index++, i ];
            helmetInfo.effect2DescTextId = dataGrid[ index++, i ];
            helmetInfo.effect2Value = dataGrid[ index++, i ];

            helmetInfo.effect3Type = dataGrid[ index++, i ];
            helmetInfo.effect3DescTextId = dataGrid[ index++, i ];
            helmetInfo.effect3Value = dataGrid[ index++, i ];

            GameData.Instance.helmets.Add( helmetId, helmetInfo );
        }//end of i
    }

    #endregion

    #region Weapon

    /// <summary>
    /// Each weapon row has 34 columns: the id, four base fields, a 4-column slot 0, then five
    /// 5-column upgrade slots.
    /// </summary>
    void DataParsing_Weapons( string assetName )
    {
        string[,] dataGrid = LoadAndParsingData( assetName );

        int lineCount = dataGrid.GetLength( 1 );

        string currentWeaponId = string.Empty;
        string desc = string.Empty;
        string nextWeaponId = string.Empty;
        WeaponInfo currentWeaponInfo;
        int index;
        int costGold;
        int costPlatinumCoin;
        int decisecondToComplete;
        // One list is reused for all rows. It is cleared at the start of each row and copied by
        // ToArray before the next row, so the weapons' arrays do not share storage.
        List< UpgradeInfo > upgradeInfoList = new List< UpgradeInfo >();

        for( int i = 0; i < lineCount; ++i )
        {
            index = 0;
            upgradeInfoList.Clear();
            currentWeaponId = dataGrid[ index++, i ];

            currentWeaponInfo = new WeaponInfo();
            currentWeaponInfo.weaponType = dataGrid[ index++, i ];
            currentWeaponInfo.descriptionTextId = dataGrid[ index++, i ];
            currentWeaponInfo.autoGainItemId = dataGrid[ index++, i ];
            // developLevel must be an integer in every row.
            currentWeaponInfo.developLevel = int.Parse( dataGrid[ index++, i ] );
            currentWeaponInfo.upgradeInfoArray = new UpgradeInfo[ 0 ];
            currentWeaponInfo.isShopWeapon = false;

            for( int j = 0; j <= k_UpgradeMax; j++ )
            {
                // Slot 0 has no next-weapon column. Its entry gets an empty nextWeaponId and is
                // always the first element of upgradeInfoArray.
                if( j == 0 ) //going upgrade
                {
                    nextWeaponId = string.Empty;
                    desc = dataGrid[ index++, i ];
                    costGold = int.Parse( dataGrid[ index++, i ] );
                    costPlatinumCoin = int.Parse( dataGrid[ index++, i ] );
                    decisecondToComplete = int.Parse( dataGrid[ index++, i ] );
                    upgradeInfoList.Add( new UpgradeInfo( nextWeaponId, desc, costGold, costPlatinumCoin, decisecondToComplete ) );
                    continue;
                }

                // Slots 1 to 5 each read a next-weapon id, a description and three integers.
                nextWeaponId = dataGrid[ index++, i ];
                desc = dataGrid[ index++, i ];
                costGold = int.Parse( dataGrid[ index++, i ] );
                costPlatinumCoin = int.Parse( dataGrid[ index++, i ] );
                decisecondToComplete = int.Parse( dataGrid[ index++, i ] );

                // A skipped slot still takes its five columns, and its integer cells are parsed
                // before this check, so they must hold valid integers even when the weapon id is
                // empty. For example, a row that fills only slots 1 and 2 gets an array of length
                // 3.
                if( string.IsNullOrEmpty( nextWeaponId ) )
                {
                    continue;
                }

                upgradeInfoList.Add( new UpgradeInfo( nextWeaponId, desc, costGold, costPlatinumCoin, decisecondToComplete ) );
            }//end of j

            currentWeaponInfo.upgradeInfoArray = upgradeInfoList.ToArray();
            // isShopWeapon stays false until DataParsing_ShopWeapons marks the weapon.
            GameData.Instance.weapons.Add( currentWeaponId, currentWeaponInfo );
        }//end of i
    }

    #endregion

    #region Shop Weapons

    /// <summary>
    /// Each row is one shop listing with 6 columns that refers to a weapon by id.
    /// </summary>
    void DataParsing_ShopWeapons( string assetName )
    {
        string[,] dataGrid = LoadAndParsingData( assetName );

        int lineCount = dataGrid.GetLength( 1 );

        string shopWeaponId;
        ShopWeaponInfo shopWeaponInfo;
        int index;

        for( int i = 0; i < lineCount; ++i )
        {
            index = 0;
            shopWeaponId = dataGrid[ index++, i ];

            shopWeaponInfo = new ShopWeaponInfo();
            shopWeaponInfo.weaponId = dataGrid[ index++, i ];
            shopWeaponInfo.level = int.Parse( dataGrid[ index++, i ] );
            shopWeaponInfo.costGold = int.Parse( dataGrid[ index++, i ] );
            shopWeaponInfo.costPlatinumCoin = int.Parse( dataGrid[ index++, i ] );
            shopWeaponInfo.stageId = dataGrid[ index++, i ];

            // A row with an empty stage id gets the fixed stage id "Waltz".
            if( string.IsNullOrEmpty( shopWeaponInfo.stageId ) )
            {
                shopWeaponInfo.stageId = "Waltz";
            }
            // Marks the referenced weapon as sold in the shop. A weaponId missing from the Weapons
            // sheet throws KeyNotFoundException, which is why Weapons is parsed first.
            GameData.Instance.weapons[ shopWeaponInfo.weaponId ].isShopWeapon = true;

            GameData.Instance.shopWeapons.Add( shopWeaponId, shopWeaponInfo );
        }//for( int i = 0 )
    }

    #endregion

    #region MISSIONS

    /// <summary>
    /// Each row is one mission with 8 columns. Mission ids are then grouped by stageId into each
    /// stage's missionIdArray.
    /// </summary>
    void DataParsing_Missions( string assetName )
    {
        string[,] dataGrid = LoadAndParsingData( assetName );

        int lineCount = dataGrid.GetLength( 1 );

        string missionId;
        MissionInfo missionInfo;
        int index = 0;
        Dictionary< string, List< string > > missionIdsInStageTable = new Dictionary< string, List< string > >();

        for( int i = 0; i < lineCount; ++i )
        {
            index = 0;
            missionId = dataGrid[ index++, i ];

            missionInfo = new MissionInfo();
            missionInfo.stageId = dataGrid[ index++, i ];
            missionInfo.missionType = dataGrid[ index++, i ];
            missionInfo.descriptionTextId = dataGrid[ index++, i ];
            missionInfo.intParam1 = int.Parse( dataGrid[ index++, i ] );
            missionInfo.intParam2 = int.Parse( dataGrid[ index++, i ] );
            missionInfo.stringParam1 = dataGrid[ index++, i ];
            missionInfo.stringParam2 = dataGrid[ index++, i ];

            // There is no empty check, so a mission with an empty stageId is grouped under the
            // empty key and then needs a stage with that id.
            if( !missionIdsInStageTable.ContainsKey( missionInfo.stageId ) )
            {
                missionIdsInStageTable.Add( missionInfo.stageId, new List< string >() );
            }

            // Column 0 is the missionId read above, so the per-stage list holds mission ids in row
            // order.
            missionIdsInStageTable[ missionInfo.stageId ].Add( dataGrid[ 0, i ] );
            GameData.Instance.missions.Add( missionId, missionInfo );
        }//end of i

        Dictionary< string, List< string > >.Enumerator iter = missionIdsInStageTable.GetEnumerator();
        while( iter.MoveNext() )
        {
            KeyValuePair< string, List< string > > currKeyValuePair = iter.Current;

            // Every grouped stageId must exist in stages, which includes game modes, or the
            // indexer throws KeyNotFoundException.
            GameData.Instance.stages[ currKeyValuePair.Key ].missionIdArray = currKeyValuePair.Value.ToArray();
        }
    }

    #endregion

    #region Achievements

    /// <summary>
    /// Each row is one achievement with 13 columns. UseWeapon rows get their weapon id appended to
    /// completeType, and rows that open after a previous achievement link that achievement forward
    /// to this one.
    /// </summary>
    void DataParsing_Achievements( string assetName )
    {
        string[,] dataGrid = LoadAndParsingData( assetName );

        int lineCount = dataGrid.GetLength( 1 );

        string achievementId;
        AchievementInfo achievementInfo;
        int index = 0;

        for( int i = 0; i < lineCount; ++i )
        {
            index = 0;
            achievementId = dataGrid[ index++, i ];

            achievementInfo = new AchievementInfo();
            achievementInfo.isHidden = bool.Parse( dataGrid[ index++, i ] );
            achievementInfo.openType = dataGrid[ index++, i ];
            achievementInfo.openCondition = dataGrid[ index++, i ];
            achievementInfo.completeType = dataGrid[ index++, i ];
            achievementInfo.completeCondition = int.Parse( dataGrid[ index++, i ] );
            achievementInfo.completeConditionCount = int.Parse( dataGrid[ index++, i ] );
            achievementInfo.rewardType = dataGrid[ index++, i ];
            achievementInfo.rewardCount = int.Parse( dataGrid[ index++, i ] );
            achievementInfo.nameTextId = dataGrid[ index++, i ];
            achievementInfo.descriptionTextId = dataGrid[ index++, i ];
            achievementInfo.androidId = dataGrid[ index++, i ];
            achievementInfo.iOSId = dataGrid[ index++, i ];

            achievementInfo.nextAchievementId = string.Empty;
            achievementInfo.extra = string.Empty;

            // For UseWeapon rows, extra holds a weapon id. It is either the openCondition itself
            // or the openCondition of the achievement that FindStartAchievementId returns for it,
            // which must already be in the table from an earlier row.
            if( achievementInfo.completeType == "UseWeapon" )
            {
                if( GameData.Instance.weapons.ContainsKey( achievementInfo.openCondition ) )
                {
                    achievementInfo.extra = achievementInfo.openCondition;
                }
                else
                {
                    achievementInfo.extra = GameData.Instance.achievements[ GameData.Instance.FindStartAchievementId( achievementInfo.openCondition ) ].openCondition;
                }

                // completeType becomes the type plus the weapon id. For example, an openCondition
                // that is a weapon id W1 gives "UseWeaponW1".
                achievementInfo.completeType += achievementInfo.extra;
            }

            // The previous achievement must come from an earlier row, or the indexer throws
            // KeyNotFoundException. Each achievement keeps one successor, so a later row naming
            // the same predecessor replaces the link.
            if( achievementInfo.openType == "PrevCompleted" ||
               achievementInfo.openType == "PrevConfirmed" )
            {
                GameData.Instance.achievements[ achievementInfo.openCondition ].nextAchievementId = achievementId;
            }

            // The row is added only after its links are set, so an achievement cannot name itself
            // as its predecessor.
            GameData.Instance.achievements.Add( achievementId, achievementInfo );
        }//end of i
    }

    #endregion

    #region Items

    /// <summary>
    /// Each row is one item with 6 columns. grade and sellPrice must be integers.
    /// </summary>
    void DataParsing_Items( string assetName )
    {
        string[,] dataGrid = LoadAndParsingData( assetName );

        int lineCount = dataGrid.GetLength( 1 );

        string itemId;
        ItemInfo itemInfo;
        int index = 0;

        for( int i = 0; i < lineCount; ++i )
        {
            index = 0;
            itemId = dataGrid[ index++, i ];

            itemInfo = new ItemInfo();
            itemInfo.displayNameTextId = dataGrid[ index++, i ];
            itemInfo.descriptionTextId = dataGrid[ index++, i ];
            itemInfo.itemType = dataGrid[ index++, i ];
            itemInfo.grade = int.Parse( dataGrid[ index++, i ] );
            itemInfo.sellPrice = int.Parse( dataGrid[ index++, i ] );

            GameData.Instance.items.Add( itemId, itemInfo );
        }//end of i
    }

    #endregion

    #region ItemDrops

    /// <summary>
    /// Each row is one drop entry with 8 columns. Drop ids are then grouped by stage or game-mode
    /// id into itemDropIdArray.
    /// </summary>
    void DataParsing_ItemDrops( string assetName )
    {
        string[,] dataGrid = LoadAndParsingData( assetName );

        int lineCount = dataGrid.GetLength( 1 );

        string itemDropId;
        ItemDropInfo itemDropInfo;
        int index = 0;
        Dictionary< string, List< string > > itemDropIdsInStageTable = new Dictionary< string, List< string > >();

        for( int i = 0; i < lineCount; ++i )
        {
            index = 0;
            itemDropId = dataGrid[ index++, i ];

            itemDropInfo = new ItemDropInfo();
            itemDropInfo.stageId = dataGrid[ index++, i ];
            itemDropInfo.itemId = dataGrid[ index++, i ];
            itemDropInfo.hitDropRate = int.Parse( dataGrid[ index++, i ] );
            itemDropInfo.damagedHitDropRate = int.Parse( dataGrid[ index++, i ] );
            itemDropInfo.dieDropRate = int.Parse( dataGrid[ index++, i ] );
            // mandatory and onlyFirstClear must hold true or false.
            itemDropInfo.mandatory = bool.Parse( dataGrid[ index++, i ] );
            itemDropInfo.onlyFirstClear = bool.Parse( dataGrid[ index++, i ] );

            if( !itemDropIdsInStageTable.ContainsKey( itemDropInfo.stageId ) )
            {
                itemDropIdsInStageTable.Add( itemDropInfo.stageId, new List< string >() );
            }

            // Column 0 is the itemDropId, so each list holds drop ids in row order.
            itemDropIdsInStageTable[ itemDropInfo.stageId ].Add( dataGrid[ 0, i ] );
            GameData.Instance.itemDrops.Add( itemDropId, itemDropInfo );
        }//end of i

        Dictionary< string, StageInfo > stageTable = GameData.Instance.stages;
        Dictionary< string, GameModeInfo > gameModeTable = GameData.Instance.gameModes;
        Dictionary< string, List< string > >.Enumerator iter = itemDropIdsInStageTable.GetEnumerator();
        while( iter.MoveNext() )
        {
            KeyValuePair< string, List< string > > currKeyValuePair = iter.Current;

            // The stages table is checked first, and game modes are also registered there, so both
            // kinds of id are found on this branch. An id in neither table throws in the else
            // branch.
            if( stageTable.ContainsKey( currKeyValuePair.Key ) )
            {
                stageTable[ currKeyValuePair.Key ].itemDropIdArray = currKeyValuePair.Value.ToArray();
            }
            else
            {
                gameModeTable[ currKeyValuePair.Key ].itemDropIdArray = currKeyValuePair.Value.ToArray();
            }

        }//end of while
    }

    #endregion
    
    #region LEVELS
    
    /// <summary>
    /// Each row is one level with 5 columns. The first column is parsed as the integer key of
    /// levels, so a repeated level number makes Add throw.
    /// </summary>
    void DataParsing_Levels( string assetName )
    {
        string[,] dataGrid = LoadAndParsingData( assetName );
        
        int lineCount = dataGrid.GetLength( 1 );
        
        int level;
        LevelInfo levelInfo;
        int index = 0;
        int lastExp = -1;
        
        for( int i = 0; i < lineCount; i++ )
        {
            index = 0;
            level = int.Parse( dataGrid[ index++, i ] );
            
            levelInfo = new LevelInfo();
            // nextLevelExp, maxFuel and both rewards must be integers in every row.
            levelInfo.nextLevelExp = int.Parse( dataGrid[ index++, i ] );
            levelInfo.maxFuel = int.Parse( dataGrid[ index++, i ] );
            levelInfo.rewardGold = int.Parse( dataGrid[ index++, i ] );
            levelInfo.rewardPlatinumCoin = int.Parse( dataGrid[ index++, i ] );
            
            GameData.Instance.levels.Add( level, levelInfo );
            
            lastExp = levelInfo.nextLevelExp;
        }//end of i
    }
    
    #endregion
    
    /// <summary>
    /// The sheet holds one setting per row, with its value in column 1. The values are read from
    /// rows 0, 1, 2 and so on in turn.
    /// </summary>
    void DataParsing_Etc( string assetName )
    {
        string[,] dataGrid = LoadAndParsingData( assetName );

        // Because index advances once per assignment, the rows must come in exactly the order of
        // these assignments. Inserting or removing a row shifts every later value, and a value in
        // the wrong type's place throws FormatException.
        int index = 0;
        // Fields are written into the existing etc object instead of a new one.
        EtcInfo etcInfo = GameData.Instance.etc;
        etcInfo.allowAnyDeviceId = bool.Parse( dataGrid[ 1, index++ ] );
        etcInfo.initStageId = dataGrid[ 1, index++ ];
        etcInfo.initGold = int.Parse( dataGrid[ 1, index++ ] );
        etcInfo.initPlatinumCoin = int.Parse( dataGrid[ 1, index++ ] );
        etcInfo.fuelChargeTime = int.Parse( dataGrid[ 1, index++ ] );
        etcInfo.fuelChargePlatinumCoinCost = int.Parse( dataGrid[ 1, index++ ] );
        etcInfo.fuelLocalNotificationMin = int.Parse( dataGrid[ 1, index++ ] );
        etcInfo.cobraPackTime = int.Parse( dataGrid[ 1, index++ ] );
        etcInfo.rookiePackTime = int.Parse( dataGrid[ 1, index++ ] );
        etcInfo.dailyBoxChargeTime = int.Parse( dataGrid[ 1, index++ ] );
        etcInfo.dailyBoxGoldFirst = int.Parse( dataGrid[ 1, index++ ] );
        etcInfo.dailyBoxGoldMin = int.Parse( dataGrid[ 1, index++ ] );
        etcInfo.dailyBoxGoldMax = int.Parse( dataGrid[ 1, index++ ] );
        etcInfo.dailyBoxPlatinumCoinFirst = int.Parse( dataGrid[ 1, index++ ] );
        etcInfo.dailyBoxPlatinumCoinMin = int.Parse( dataGrid[ 1, index++ ] );
        etcInfo.dailyBoxPlatinumCoinMax = int.Parse( dataGrid[ 1, index++ ] );
        etcInfo.dailyBoxPlatinumCoinInterval = int.Parse( dataGrid[ 1, index++ ] );
        etcInfo.dailyBoxSchematicRandomSlot = int.Parse( dataGrid[ 1, index++ ] );
		etcInfo.dailyBoxCartridgeRandomSlot = int.Parse( dataGrid[ 1, index++ ] );
        etcInfo.coinCostIncreaseIntervalBuySchematic = int.Parse( dataGrid[ 1, index++ ] );
		etcInfo.shopSchematicRefreshTime = int.Parse( dataGrid[ 1, index++ ] );
        etcInfo.shopSchematicRefreshCost = int.Parse( dataGrid[ 1, index++ ] );
        etcInfo.revivePlatinumCoinStartCost = int.Parse( dataGrid[ 1, index++ ] );
        etcInfo.revivePlatinumCoinIncreaseCost = int.Parse( dataGrid[ 1, index++ ] );
        etcInfo.revivePlatinumCoinMaxIncrease = int.Parse( dataGrid[ 1, index++ ] );
        etcInfo.platinumCoinSkipTime = int.Parse( dataGrid[ 1, index++ ] );
		etcInfo.watchingAdDevelopSkipTime = int.Parse( dataGrid[ 1, index++ ] );
		etcInfo.watchingAdChargeFuel = int.Parse( dataGrid[ 1, index++ ] );
		etcInfo.watchingAdChargeCatridge = int.Parse( dataGrid[ 1, index++ ] );
		etcInfo.missionClearReward = int.Parse( dataGrid[ 1, index++ ] );
		// float.Parse uses the invariant culture's decimal separator.
		etcInfo.itemDropCountRangeRate = float.Parse( dataGrid[ 1, index++ ], CultureInfo.InvariantCulture );
        // The remaining rows are stored as raw strings without any parsing.
        etcInfo.androidAppUrl = dataGrid[ 1, index++ ];
        etcInfo.appleId = dataGrid[ 1, index++ ];
        etcInfo.cyletixFAQUrl = dataGrid[ 1, index++ ];
        etcInfo.cyletixFAQUrl_Korea = dataGrid[ 1, index++ ];
        etcInfo.cyletixFAQUrl_Japan = dataGrid[ 1, index++ ];
        etcInfo.cyletixTermUrl = dataGrid[ 1, index++ ];
        etcInfo.cyletixTermUrl_Japan = dataGrid[ 1, index++ ];
        etcInfo.cyletixTermUrl_Korea = dataGrid[ 1, index++ ];
        etcInfo.cyletixTermUrl_Taiwan = dataGrid[ 1, index++ ];
        etcInfo.cyletixTermUrl_German = dataGrid[ 1, index++ ];
        etcInfo.cyletixPrivacyUrl = dataGrid[ 1, index++ ];
        etcInfo.cyletixPrivacyUrl_Japan = dataGrid[ 1, index++ ];
        etcInfo.cyletixPrivacyUrl_Korea = dataGrid[ 1, index++ ];
        etcInfo.cyletixPrivacyUrl_Taiwan = dataGrid[ 1, index++ ];
        etcInfo.cyletixPrivacyUrl_German = dataGrid[ 1, index++ ];
        etcInfo.cyletixCommercialLawUrl_Japan_Android = dataGrid[ 1, index++ ];
        etcInfo.cyletixCommercialLawUrl_Japan_iOS = dataGrid[ 1, index++ ];
        etcInfo.cyletixCoolingoffRight_Korea = dataGrid[ 1, index++ ];
        etcInfo.googlePlayUrl = dataGrid[ 1, index++ ];
        etcInfo.appStoreUrl = dataGrid[ 1, index++ ];
    }
    #endregion


    #region REMOVE

    static Dictionary< string, int > avb;

    #endregion
}
