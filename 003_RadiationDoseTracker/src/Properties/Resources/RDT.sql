-- Schema of the RDT database (string resource RDT). The database wizard splits it on semicolons,
-- so none may stand inside a statement, and puts the database name of its step 2 in place of rdt.
-- Every statement may run again on an existing database and leaves its data as it is.
CREATE DATABASE IF NOT EXISTS `rdt` DEFAULT CHARACTER SET utf8;

CREATE TABLE IF NOT EXISTS `rdt`.`users` (
  `id` CHAR(36) NOT NULL,
  `photo` BLOB NULL DEFAULT NULL,
  `currentDeviceDose` DOUBLE NULL DEFAULT 0,
  `assignedDeviceDose` DOUBLE NULL DEFAULT -1,
  `name` VARCHAR(50) NOT NULL DEFAULT '',
  `surname` VARCHAR(50) NOT NULL DEFAULT '',
  `birthDate` DATETIME NOT NULL,
  `sex` TINYINT(1) NOT NULL DEFAULT 1,
  `isOperator` TINYINT(1) NOT NULL DEFAULT 0,
  `login` VARCHAR(50) NOT NULL DEFAULT '',
  `password` VARCHAR(50) NOT NULL DEFAULT '',
  `allowDeviceUsing` TINYINT(1) NOT NULL DEFAULT 1,
  `allowDeviceUsingNote` VARCHAR(255) NULL DEFAULT NULL,
  `note` VARCHAR(255) NULL DEFAULT NULL,
  `linkedDeviceSN` INT NULL DEFAULT NULL,
  `linkedDeviceClass` CHAR(36) NULL DEFAULT NULL,
  `linkedDeviceNote` VARCHAR(255) NULL DEFAULT NULL,
  `LinkedDeviceDT` DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (`id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

CREATE TABLE IF NOT EXISTS `rdt`.`usergroups` (
  `name` VARCHAR(100) NOT NULL,
  `description` VARCHAR(255) NULL DEFAULT NULL,
  `allowDevicesLinking` TINYINT(1) NOT NULL DEFAULT 0,
  `allowDeviceConfiguration` TINYINT(1) NOT NULL DEFAULT 0,
  `allowProgramConfiguration` TINYINT(1) NOT NULL DEFAULT 0,
  PRIMARY KEY (`name`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

CREATE TABLE IF NOT EXISTS `rdt`.`users2groups` (
  `group_id` VARCHAR(100) NOT NULL,
  `user_id` CHAR(36) NOT NULL,
  PRIMARY KEY (`group_id`, `user_id`),
  KEY `user_id` (`user_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

CREATE TABLE IF NOT EXISTS `rdt`.`history` (
  `nId` BIGINT NOT NULL AUTO_INCREMENT,
  `dateTime` DATETIME NOT NULL,
  `linkedDeviceSN` INT NOT NULL,
  `linkedDeviceClass` CHAR(36) NOT NULL,
  `type` TINYINT UNSIGNED NOT NULL,
  `value` DOUBLE NULL DEFAULT NULL,
  `valueUnits` TINYINT UNSIGNED NULL DEFAULT NULL,
  `channel` TINYINT UNSIGNED NULL DEFAULT NULL,
  `note` VARCHAR(255) NULL DEFAULT NULL,
  `manualData` TINYINT(1) NOT NULL DEFAULT 0,
  `user` CHAR(36) NOT NULL,
  `deviceDose` DOUBLE NULL DEFAULT 0,
  PRIMARY KEY (`nId`),
  KEY `date` (`dateTime`),
  KEY `type` (`type`),
  KEY `user` (`user`, `dateTime`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

CREATE TABLE IF NOT EXISTS `rdt`.`cumulativedosedays` (
  `user` CHAR(36) NOT NULL,
  `year` SMALLINT NOT NULL,
  `dayOfYear` SMALLINT NOT NULL,
  `channel` TINYINT UNSIGNED NOT NULL,
  `value` DOUBLE NOT NULL DEFAULT 0,
  `valueUnits` TINYINT UNSIGNED NOT NULL,
  PRIMARY KEY (`user`, `year`, `dayOfYear`, `channel`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

CREATE TABLE IF NOT EXISTS `rdt`.`cumulativedosemonths` (
  `user` CHAR(36) NOT NULL,
  `year` SMALLINT NOT NULL,
  `month` TINYINT UNSIGNED NOT NULL,
  `channel` TINYINT UNSIGNED NOT NULL,
  `value` DOUBLE NOT NULL DEFAULT 0,
  `valueUnits` TINYINT UNSIGNED NOT NULL,
  PRIMARY KEY (`user`, `year`, `month`, `channel`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

CREATE TABLE IF NOT EXISTS `rdt`.`thresholdgroups` (
  `id` CHAR(36) NOT NULL,
  `name` VARCHAR(100) NOT NULL,
  `channel` TINYINT UNSIGNED NOT NULL,
  `threshold` DOUBLE NOT NULL,
  `period` INT NOT NULL,
  PRIMARY KEY (`id`),
  UNIQUE KEY `name` (`name`),
  UNIQUE KEY `settings` (`channel`, `threshold`, `period`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

CREATE TABLE IF NOT EXISTS `rdt`.`thresholdusers` (
  `id` CHAR(36) NOT NULL,
  `name` VARCHAR(100) NOT NULL,
  `channel` TINYINT UNSIGNED NOT NULL,
  `threshold` DOUBLE NOT NULL,
  `period` INT NOT NULL,
  PRIMARY KEY (`id`),
  UNIQUE KEY `name` (`name`),
  UNIQUE KEY `settings` (`channel`, `threshold`, `period`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

CREATE TABLE IF NOT EXISTS `rdt`.`thresholds2groups` (
  `threshold_id` CHAR(36) NOT NULL,
  `group_id` VARCHAR(100) NOT NULL,
  PRIMARY KEY (`threshold_id`, `group_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- The main administrator (Utils/Security.cs grants it every right), login admin, password admin,
-- in a group with every right so that the tree shows it.
INSERT IGNORE INTO `rdt`.`users` (`id`, `name`, `surname`, `birthDate`, `sex`, `isOperator`, `login`, `password`, `allowDeviceUsing`)
VALUES ('22366efb-bd66-93f9-9a14-f5a90848dfe8', 'Administrator', 'System', '1970-01-01', 1, 1, 'admin', 'admin', 1);

INSERT IGNORE INTO `rdt`.`usergroups` (`name`, `description`, `allowDevicesLinking`, `allowDeviceConfiguration`, `allowProgramConfiguration`)
VALUES ('Administrators', 'Program administrators', 1, 1, 1);

INSERT IGNORE INTO `rdt`.`users2groups` (`group_id`, `user_id`)
VALUES ('Administrators', '22366efb-bd66-93f9-9a14-f5a90848dfe8');
