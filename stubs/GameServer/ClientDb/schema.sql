-- Stand-in for the game's server: the client database's schema, the tables and columns that the
-- master classes (src/Peldaria/*Master.cs) SELECT. Built into SQLite at the server's start.

CREATE TABLE scenario_dictionary_m (
  common_keyword TEXT,
  en TEXT,
  ja TEXT
);
CREATE TABLE quest_mission_m (
  id INTEGER,
  type INTEGER,
  count INTEGER,
  content_type INTEGER,
  content_id INTEGER,
  content_amount INTEGER
);
CREATE TABLE eula_m (
  category TEXT,
  description TEXT
);
CREATE TABLE unstable_asset_bundle_m (
  id TEXT,
  asset_bundle_name TEXT,
  version TEXT,
  ios_file_size INTEGER,
  ios_checksum TEXT,
  android_file_size INTEGER,
  android_checksum TEXT,
  dependencies TEXT,
  download_type INTEGER
);
CREATE TABLE quest_stage_model_m (
  area_id INTEGER,
  id INTEGER,
  ground_model TEXT,
  ui_texture TEXT,
  normal_bgm TEXT,
  boss_bgm TEXT,
  ambient_sound TEXT,
  name TEXT,
  cleared_image TEXT,
  cleared_message TEXT
);
CREATE TABLE quest_area_m (
  id INTEGER,
  name TEXT,
  kind INTEGER,
  minimap TEXT,
  background TEXT
);
CREATE TABLE panel_effect_m (
  id INTEGER,
  target_type INTEGER,
  target_value INTEGER,
  change_type INTEGER,
  change_rate INTEGER,
  effect_value1 INTEGER,
  effect_value2 INTEGER,
  effect_value3 INTEGER,
  count_min INTEGER,
  count_max INTEGER
);
CREATE TABLE masterdata_version (
  "key" TEXT,
  version INTEGER,
  history_id INTEGER,
  id INTEGER
);
CREATE TABLE quest_stage_const_m (
  area_id INTEGER,
  stage_id INTEGER,
  difficulty INTEGER,
  recommended_job INTEGER,
  target_turn INTEGER,
  locking_stage_id INTEGER,
  multiplay_only INTEGER,
  rare_item_ids TEXT,
  scenario_only INTEGER,
  panel_type INTEGER,
  single_only INTEGER
);
CREATE TABLE mission_m (
  id INTEGER,
  mission_group INTEGER,
  type INTEGER,
  start_trigger INTEGER,
  trigger_condition INTEGER,
  complete_condition TEXT,
  mission_point INTEGER,
  description TEXT,
  achievement_id TEXT
);
CREATE TABLE sns_share_word_m (
  id INTEGER,
  share_type INTEGER,
  platform INTEGER,
  share_word TEXT,
  graphic TEXT
);
CREATE TABLE sound_bank_event_m (
  id INTEGER,
  name TEXT,
  bank_id INTEGER,
  bank_path TEXT,
  event_name TEXT -- SoundBankEventMasterConnection's WHERE
);
CREATE TABLE asset_bundle_m (
  id TEXT,
  asset_bundle_name TEXT,
  version TEXT,
  ios_file_size INTEGER,
  ios_checksum TEXT,
  android_file_size INTEGER,
  android_checksum TEXT,
  dependencies TEXT,
  download_type INTEGER
);
CREATE TABLE sound_bank_m (
  id INTEGER,
  platform INTEGER,
  path TEXT,
  version INTEGER,
  short_name TEXT,
  file_size INTEGER,
  download_type INTEGER,
  file_hash TEXT,
  file_mtime INTEGER,
  editor TEXT,
  comment TEXT
);
CREATE TABLE person_level_m (
  level INTEGER,
  level_exp INTEGER,
  friend_limit INTEGER,
  autoplay_effection INTEGER
);
CREATE TABLE constant_m (
  constant_key TEXT,
  constant_value INTEGER
);
CREATE TABLE asset_version_m (
  app_version TEXT,
  id INTEGER
);
CREATE TABLE dummy_partner_m (
  id INTEGER,
  name TEXT,
  user_comment TEXT,
  level INTEGER,
  character_m_id INTEGER,
  job_m_id INTEGER,
  job_level INTEGER,
  accessory_m_id INTEGER,
  last_login_at INTEGER,
  release_start INTEGER,
  release_end INTEGER
);
CREATE TABLE item_m (
  id INTEGER,
  name TEXT,
  rarity INTEGER,
  job_kind INTEGER,
  effect_type INTEGER,
  effect_value INTEGER,
  thumbnail TEXT,
  description TEXT,
  sell_price INTEGER
);
CREATE TABLE unstable_enemy_model_manage_m (
  id INTEGER,
  json TEXT
);
CREATE TABLE unstable_job_model_manage_m (
  job_m_id INTEGER,
  gender INTEGER,
  json TEXT
);
CREATE TABLE quest_boost_m (
  boost_type INTEGER,
  level INTEGER,
  title TEXT,
  description TEXT,
  stone INTEGER,
  value INTEGER
);
CREATE TABLE unstable_asset_map_m (
  id TEXT,
  asset_bundle_name TEXT,
  asset_name TEXT,
  i18n INTEGER
);
CREATE TABLE accessory_composition_price_m (
  rarity INTEGER,
  price INTEGER,
  consume_material_rate INTEGER
);
CREATE TABLE scenario_m (
  id INTEGER,
  title TEXT,
  subtitle TEXT,
  label TEXT,
  filename TEXT,
  "trigger" INTEGER,
  area_id INTEGER,
  stage_id INTEGER
);
CREATE TABLE passive_effect_m (
  id INTEGER,
  description TEXT,
  effect_type INTEGER,
  effect_target INTEGER
);
CREATE TABLE job_model_manage_m (
  job_m_id INTEGER,
  gender INTEGER,
  json TEXT
);
CREATE TABLE enemy_model_manage_m (
  id INTEGER,
  json TEXT
);
CREATE TABLE tutorial_character_m (
  character_m_id INTEGER,
  description TEXT,
  rarity3_job_m_id INTEGER,
  rarity4_job_m_id INTEGER,
  rarity5_job_m_id INTEGER
);
CREATE TABLE character_model_m (
  id INTEGER,
  face_object TEXT,
  face_texture TEXT,
  hair_object TEXT,
  hair_texture TEXT,
  gender INTEGER,
  face_contour INTEGER,
  profile_image TEXT,
  webview_id TEXT,
  thumbnail TEXT,
  description TEXT
);
CREATE TABLE quest_enemy_cutin_m (
  action_id INTEGER,
  image TEXT,
  message TEXT,
  sound_event TEXT
);
CREATE TABLE asset_map_m (
  id TEXT,
  asset_bundle_name TEXT,
  asset_name TEXT,
  i18n INTEGER
);
CREATE TABLE trigger_present_condition_m (
  id INTEGER,
  title TEXT,
  present_type INTEGER,
  target_value INTEGER,
  target_rarity INTEGER,
  give_coin_amount INTEGER,
  difficulty INTEGER,
  area_id INTEGER,
  stage_id INTEGER
);
CREATE TABLE arousal_skill_m (
  id INTEGER,
  name TEXT,
  description TEXT,
  passive_effect_m_id INTEGER,
  effect_value1 INTEGER,
  effect_value2 INTEGER
);
CREATE TABLE effect_path_tree_m (
  id INTEGER,
  category1 TEXT,
  category2 TEXT
);
CREATE TABLE quest_area_lock_m (
  max_playable_area_id INTEGER,
  next_update_description TEXT,
  next_area_description TEXT,
  next_area_message TEXT,
  image TEXT
);
CREATE TABLE loading_m (
  id INTEGER,
  title TEXT,
  description TEXT,
  asset TEXT
);
CREATE TABLE job_model_m (
  job_m_id INTEGER,
  name TEXT,
  thumbnail_front TEXT,
  thumbnail_back TEXT,
  female_thumbnail_front TEXT,
  female_thumbnail_back TEXT,
  normal_attack_type INTEGER
);
CREATE TABLE dictionary_m (
  common_keyword TEXT,
  en TEXT,
  ja TEXT
);
CREATE TABLE item_character_bonus_m (
  item_m_id INTEGER,
  character_m_id INTEGER,
  bonus_rate INTEGER
);
CREATE TABLE scenario_asset_m (
  id INTEGER,
  scenario_file_name TEXT,
  scenario_key_name TEXT,
  texture_file_name TEXT
);
CREATE TABLE auto_skill_m (
  id INTEGER,
  name TEXT,
  description TEXT,
  passive_effect_m_id INTEGER,
  effect_value1 INTEGER,
  effect_value2 INTEGER
);
CREATE TABLE shop_m (
  id INTEGER,
  shop_type INTEGER,
  shop_title TEXT,
  description TEXT
);
CREATE TABLE character_parameter_m (
  character_m_id INTEGER,
  job_m_id INTEGER,
  hp_base INTEGER,
  hp_max INTEGER,
  attack_base INTEGER,
  attack_max INTEGER,
  action_skill_m_id INTEGER,
  auto_skill_m_id INTEGER,
  initial_luck INTEGER
);
CREATE TABLE tutorial_dialog_m (
  id INTEGER,
  type INTEGER,
  title TEXT,
  sub_title TEXT,
  description TEXT,
  prefab TEXT,
  next_id INTEGER
);
CREATE TABLE accessory_m (
  id INTEGER,
  name TEXT,
  job_kind INTEGER,
  rarity INTEGER,
  description TEXT,
  passive_effect_m_id1 INTEGER,
  passive_effect_m_id2 INTEGER,
  effect1_value1 INTEGER,
  effect1_value2 INTEGER,
  effect2_value1 INTEGER,
  effect2_value2 INTEGER,
  thumbnail TEXT,
  sell_coin INTEGER,
  multiplay_only INTEGER,
  composition_effect_m_id INTEGER,
  composition_description TEXT
);
CREATE TABLE quest_enemy_model_m (
  id INTEGER,
  name TEXT,
  size INTEGER,
  scale INTEGER
);
CREATE TABLE action_skill_m (
  id INTEGER,
  name TEXT,
  description TEXT,
  skill_target INTEGER,
  skill_type INTEGER,
  skill_type_param1 INTEGER,
  skill_type_param2 INTEGER,
  skill_type_param3 INTEGER,
  skill_option INTEGER,
  skill_option_target INTEGER,
  skill_option_param1 INTEGER,
  skill_option_param2 INTEGER,
  skill_option_param3 INTEGER,
  skill_option2 INTEGER,
  skill_option2_target INTEGER,
  skill_option2_param1 INTEGER,
  skill_option2_param2 INTEGER,
  skill_option2_param3 INTEGER,
  trigger_count INTEGER
);
CREATE TABLE tutorial_screen_m (
  id INTEGER,
  phase INTEGER,
  mark_key TEXT,
  description TEXT,
  tap_kind INTEGER,
  for_return INTEGER,
  next_id INTEGER
);
CREATE TABLE character_m (
  id INTEGER,
  tree_id INTEGER,
  default_name TEXT,
  description TEXT,
  model_id INTEGER
);
CREATE TABLE character_job_model_m (
  character_m_id INTEGER,
  job_m_id INTEGER,
  whole_image TEXT
);
