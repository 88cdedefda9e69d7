-- Stands in for the RadioDJ host program's database schema: the songs columns this program reads and writes.
CREATE TABLE songs (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  path VARCHAR(255),
  artist VARCHAR(255),
  title VARCHAR(255),
  album VARCHAR(255),
  duration DECIMAL(11,5),
  cue_times TEXT,
  date_added DATETIME,
  date_modified DATETIME
);
